<%@ Control Language="C#" Inherits="vAjax.UI.UserControl" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        LoadLabel.Text = "Loaded, IsPostBack " + IsPostBack + ", who " + Request.Params["who"] + ", Name " + Name.Text;
    }

    protected void Post_Click(object sender, EventArgs e)
    {
        Result.Text = "Name " + Name.Text + ", Agree " + Agree.Checked + ", Color " + Color.SelectedValue + ", Secret " + Secret.Value + ", IsPostBack " + IsPostBack;
    }
</script>
<asp:Label ID="LoadLabel" runat="server" />
<asp:TextBox ID="Name" runat="server" />
<asp:CheckBox ID="Agree" runat="server" Text="Agree" />
<asp:DropDownList ID="Color" runat="server">
    <asp:ListItem Value="red">Red</asp:ListItem>
    <asp:ListItem Value="blue">Blue</asp:ListItem>
</asp:DropDownList>
<asp:HiddenField ID="Secret" runat="server" Value="s1" />
<vAjax:PostControlButton ID="PostButton" runat="server" Text="Post" OnClick="Post_Click" />
<vAjax:PostControlButton ID="PostLink" runat="server" Text="Post link" ButtonType="LinkButton" OnClick="Post_Click" />
<vAjax:PostControlButton ID="HiddenPost" runat="server" Text="Hidden post" Visible="false" />
<asp:Label ID="Result" runat="server" />
