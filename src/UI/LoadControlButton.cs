namespace vAjax.UI
{
    using System;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.ComponentModel;

    [ToolboxData("<{0}:LoadControlButton runat=\"server\"> </{0}:LoadControlButton>")]
    public class LoadControlButton : Button
    {
        private string m_PlaceHolderId = null;
        private string m_ExteraParams = null;
        private ButtonTypes m_ButtonType = ButtonTypes.Button;
        private string m_controlName;

        [Category("vAjax")]
        [Description("Type of the button")]
        public ButtonTypes ButtonType
        {
            get { return m_ButtonType; }
            set { m_ButtonType = value; }
        }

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

        public string WebUserControlName
        {
            get { return m_controlName; }
            set { m_controlName = value; }
        }

        /// <summary>
        /// Renders nothing when hidden; otherwise the ButtonTypes value selects the markup.
        /// </summary>
        public override void RenderControl(HtmlTextWriter writer)
        {
            if (this.Visible == false)
                return;

            switch (ButtonType)
            {
                case ButtonTypes.Button:
                    RenderAsButton(writer);
                    break;
                case ButtonTypes.LinkButton:
                    RenderAsLinkButton(writer);
                    break;
            }
        }

        private void RenderAsLinkButton(HtmlTextWriter writer)
        {
            foreach (string key in this.Attributes.Keys)
            {
                writer.AddAttribute(key, this.Attributes[key]);
            }
            writer.AddAttribute("class", this.CssClass);
            writer.AddAttribute("type", "button");
            writer.AddAttribute("href", "#");
            // Example: name Foo, placeholder ph1 and null extra parameters give loadControl('Foo',
            // 'ph1', '');. JsEncode returns the null unchanged, and a null concatenates as an
            // empty string.
            writer.AddAttribute("onclick", "loadControl('" + JsEncode(WebUserControlName) + "', '" + JsEncode(PlaceHolderID) + "', '" + JsEncode(ExteraParams) + "');");

            writer.RenderBeginTag(HtmlTextWriterTag.A);
            writer.Write(this.Text);
            writer.RenderEndTag();
        }

        private void RenderAsButton(HtmlTextWriter writer)
        {
            foreach (string key in this.Attributes.Keys)
            {
                writer.AddAttribute(key, this.Attributes[key]);
            }
            writer.AddAttribute("value", this.Text);
            writer.AddAttribute("class", this.CssClass);
            writer.AddAttribute("type", "button");
            writer.AddAttribute("onclick", "loadControl('" + JsEncode(WebUserControlName) + "', '" + JsEncode(PlaceHolderID) + "', '" + JsEncode(ExteraParams) + "');");

            writer.RenderBeginTag(HtmlTextWriterTag.Input);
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
