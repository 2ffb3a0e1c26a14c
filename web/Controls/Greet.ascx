<%@ Control Language="C#" Inherits="vAjax.UI.UserControl" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        Greeting.Text = "Hello, " + Request.Params["who"];
    }
</script>
<asp:Label ID="Greeting" runat="server" />
