/*
 * Lets vAjax.Page mark a loaded control as posted back and run its OnLoad handlers directly,
 * outside the normal page lifecycle.
 */
namespace vAjax.UI
{
    using System;
    using System.Web.UI;

    public class UserControl : System.Web.UI.UserControl
    {
        private bool m_isPostBack = false;

        public bool IsPostBack
        {
            get { return m_isPostBack; }
            internal set { m_isPostBack = value; }
        }

        internal void InvokeOnLoad()
        {
            this.OnLoad(new EventArgs());
        }
    }
}
