/*
 * Renders a script element that calls loadControl with the control name, placeholder ID and extra
 * parameters, so a control is loaded into its placeholder without a click. Nothing is rendered
 * when the control is hidden.
 */
namespace vAjax.UI
{
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.ComponentModel;

    [ToolboxData("<{0}:LoadControlScript runat=\"server\"> </{0}:LoadControlScript>")]
    public class LoadControlScript : WebControl
    {
        private string m_PlaceHolderId = null;
        private string m_WebUserControlName;
        private string m_ExteraParams;

        [Category("vAjax")]
        [Description("ID of the place holder in which to load the control")]
        public string PlaceHolderID
        {
            get { return m_PlaceHolderId; }
            set { m_PlaceHolderId = value; }
        }

        [Description("Extra parameters to sent with request.")]
        [Category("vAjax")]
        public string ExteraParams
        {
            get { return m_ExteraParams; }
            set { m_ExteraParams = value; }
        }

        [Category("vAjax")]
        [Description("Name of the control to load")]
        public string WebUserControlName
        {
            get { return m_WebUserControlName; }
            set { m_WebUserControlName = value; }
        }

        public override void RenderControl(HtmlTextWriter writer)
        {
            if (this.Visible == false)
                return;

            // The attribute is added before RenderBeginTag so that it lands on the script tag.
            writer.AddAttribute("defer", "defer");

            writer.RenderBeginTag(HtmlTextWriterTag.Script);

            writer.Write("loadControl('" + JsEncode(this.WebUserControlName) + "', '" + JsEncode(this.PlaceHolderID) + "', '" + JsEncode(this.ExteraParams) + "');");

            writer.RenderEndTag();
        }

        private static string JsEncode(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            System.Text.StringBuilder sb = new System.Text.StringBuilder(value.Length);
            foreach (char ch in value)
            {
                if (char.IsLetterOrDigit(ch) || ch == ' ' || ch == '_' || ch == '-' || ch == '.' || ch == '$')
                    sb.Append(ch);
                else
                    sb.AppendFormat("\\u{0:x4}", (int)ch);
            }
            return sb.ToString();
        }
    }
}
