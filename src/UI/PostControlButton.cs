/*
 * Renders a client-side button, either an input or an anchor. Its onclick calls the postControl
 * script function with the element, the control name, the element's id and the placeholder ID.
 * vAjax.Page fills WebUserControlName and PlaceHolderID before rendering. On a post request it
 * finds the button by ID and calls InvokeClick to raise Click on the server. ButtonTypes selects
 * the markup for this button and for LoadControlButton.
 */
namespace vAjax.UI
{
    using System;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.ComponentModel;

    [ToolboxData("<{0}:PostControlButton Text=\"Post Button\" runat=\"server\"> </{0}:PostControlButton>")]
    public class PostControlButton : Button
    {
        private string m_PlaceHolderId = null;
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

        [Category("vAjax")]
        [Description("")]
        public string WebUserControlName
        {
            get { return m_controlName; }
            set { m_controlName = value; }
        }

        /// <summary>
        /// Raises Click through the protected OnClick, so Page.InvokeEvent can fire the button's
        /// handlers without a real postback.
        /// </summary>
        internal void InvokeClick()
        {
            this.OnClick(new EventArgs());
        }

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
            // The anchor carries ClientID as its id, and postControl receives that id through
            // this.id.
            writer.AddAttribute("id", this.ClientID);
            writer.AddAttribute("class", this.CssClass);
            writer.AddAttribute("type", "button");
            writer.AddAttribute("href", "#");
            writer.AddAttribute("onclick", "postControl(this, '" + JsEncode(WebUserControlName) + "', this.id, '" + JsEncode(PlaceHolderID) + "');");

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
            // The input carries the server ID, which is the value Page.InvokeEvent compares with
            // ctrlId. postControl receives it through this.id.
            writer.AddAttribute("id", this.ID);
            writer.AddAttribute("value", this.Text);
            writer.AddAttribute("class", this.CssClass);
            writer.AddAttribute("type", "button");
            writer.AddAttribute("onclick", "postControl(this, '" + JsEncode(WebUserControlName) + "', this.id, '" + JsEncode(PlaceHolderID) + "');");

            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();
        }

        /// <summary>
        /// Escapes the same way as in LoadControlButton; null stays null and is written as empty
        /// text.
        /// </summary>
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

    /// <summary>
    /// Button renders an input element, and LinkButton renders an anchor with href #.
    /// </summary>
    public enum ButtonTypes { Button, LinkButton };
}
