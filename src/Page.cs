/*
 * Serves partial-page requests. OnInit reads the mode parameter, clears the response, runs one
 * handler and ends the response, so only that handler's output is sent. The load and post handlers
 * check ucName and phId, find the control's path by name in an XML list file, and load the
 * control. Before rendering it, they give every PostControlButton inside it the control name and
 * placeholder. A post also copies request values into the control's inputs, marks it as posted
 * back, runs its OnLoad and raises Click on the PostControlButton whose ID equals ctrlId. Errors
 * are written as red span HTML.
 */
using System;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using vAjax.UI;

namespace vAjax
{
    public class Page : System.Web.UI.Page
    {
        /// <summary>
        /// Path of the XML file that maps control names to control paths. It is read from app
        /// settings when the page is constructed and passed through MapPath when used.
        /// </summary>
        private string m_ControlsListFile = System.Configuration.ConfigurationSettings.AppSettings["ControlsList"].ToString();
        /// <summary>
        /// The values match the numeric mode parameter; an absent parameter also means Unknown.
        /// </summary>
        private enum RequestModes { Unknown = -1, LoadControl, PostControl };

        protected override void OnInit(EventArgs e)
        {
            string defaultContentType = "text/plain";
            RequestModes mode = vAjax.Page.RequestModes.Unknown;

            // Example: mode=1 casts to PostControl, while mode=7 casts to an undefined value and
            // reaches the default branch.
            if (Request.Params["mode"] != null)
                mode = (RequestModes)Convert.ToInt32(Request.Params["mode"]);

            if (Request.Params["type"] != null)
                Response.ContentType = Request.Params["type"];
            else
                Response.ContentType = defaultContentType;


            Response.Clear();

            switch (mode)
            {
                case RequestModes.Unknown:
                    this.ResponseUnknownRequest();
                    break;
                case RequestModes.LoadControl:
                    this.ResponseLoadControl();
                    break;
                case RequestModes.PostControl:
                    this.ResponsePostControl();
                    break;
                default:
                    this.ResponseUnknownRequest();
                    break;
            }
            // Response.End aborts the request thread, so base.OnInit and the rest of the page
            // lifecycle do not run and nothing is appended to the handler output.
            Response.End();
            base.OnInit(e);
        }

        /// <summary>
        /// Mode 0 works like a post, but with no value copying and no click, and IsPostBack stays
        /// false.
        /// </summary>
        private void ResponseLoadControl()
        {
            if (CheckRequest() == false)
                return;
            

            string ucName = Request.Params["ucName"];
            string phId = Request.Params["phId"];


            System.Web.UI.Control uc = this.LoadUserControl(ucName);

            if (uc != null)
            {
                if (uc is vAjax.UI.UserControl)
                    ((vAjax.UI.UserControl)uc).InvokeOnLoad();

                this.RenderUserControl(uc, ucName, phId);
            }



        }

        /// <summary>
        /// The order mirrors a normal postback. Values are copied in first so OnLoad sees them with
        /// IsPostBack true, Click runs after load, and rendering comes last so it shows the
        /// handlers' changes.
        /// </summary>
        private void ResponsePostControl()
        {
            if (CheckRequest() == false)
                return;

            string ucName = Request.Params["ucName"];
            string phId = Request.Params["phId"];
            string ctrlId = Request.Params["ctrlId"];

            System.Web.UI.Control uc = this.LoadUserControl(ucName);

            if (uc != null)
            {
                this.SimulatePostBack(uc);

                if (uc is vAjax.UI.UserControl)
                {
                    ((vAjax.UI.UserControl)uc).IsPostBack = true;
                    ((vAjax.UI.UserControl)uc).InvokeOnLoad();
                    
                }

                this.InvokeEvent(uc, ctrlId);
                
                this.RenderUserControl(uc, ucName, phId);
            }            
        }

        /// <summary>
        /// Walks the whole tree depth-first. A control whose ClientID is a request parameter gets
        /// that value; controls without one keep their current state.
        /// </summary>
        private void SimulatePostBack(Control control)
        {
            foreach (Control c in control.Controls)
            {
                if (Request.Params[c.ClientID] != null)
                {
                    if (c is TextBox)
                    {
                        ((TextBox)c).Text = Request.Params[c.ClientID];
                    }
                    else if (c is HiddenField)
                    {
                        ((HiddenField)c).Value = Request.Params[c.ClientID];
                    }
                    else if (c is CheckBox)
                    {
                        // The box is checked when the value is "on" or equals its ID, ignoring
                        // case, and unchecked otherwise. Example: for ID Agree, the value agree
                        // checks it and the value no unchecks it.
                        if (Request.Params[c.ClientID].ToLower() == "on")
                            ((CheckBox)c).Checked = true;
                        else if (Request.Params[c.ClientID].ToLower() == c.ID.ToLower())
                            ((CheckBox)c).Checked = true;
                        else
                            ((CheckBox)c).Checked = false;
                    }
                    else if (c is RadioButton)
                    {
                    }
                    else if (c is DropDownList)
                    {
                        ((DropDownList)c).SelectedValue = Request.Params[c.ClientID];
                    }
                }

                if (c.Controls.Count > 0)
                    SimulatePostBack(c);
                

            }
        }

        private void ResponseUnknownRequest()
        {
            string response = "<span style=\"color:red;\">vAjax Error: The request was unknown.</span>";
            Response.Write(response); 
        }

        /// <summary>
        /// Returns the text of the first element whose name attribute equals ucName, or null when
        /// none matches or loading throws. Example: an element named Foo holding ~/Foo.ascx gives
        /// "~/Foo.ascx".
        /// </summary>
        private string GetUserControlPath(string ucName)
        {
            string path = "";

            try
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.XmlResolver = null;
                doc.Load(this.MapPath(m_ControlsListFile));

                System.Xml.XmlReader reader = new System.Xml.XmlNodeReader(doc);

                // Consumes the first node before the loop, so that node is never tested against
                // ucName.
                reader.Read();

                bool isFound = false;
                while (reader.Read())
                {
                    if (reader.NodeType == System.Xml.XmlNodeType.Element)
                        if (reader.HasAttributes)
                            if (reader.GetAttribute("name") == ucName)
                            {
                                isFound = true;
                                // Steps to the node right after the matching element, which is
                                // taken to be its text.
                                reader.Read();
                                path = reader.Value;
                                break;
                            }

                }

                reader.Close();
                if (isFound == true)
                    return path;
                else
                    return null;
            }
            catch
            {
                return null;
            }
        }



        private void PreparePostControlButtons(Control control, string ucName, string phId)
        {
            foreach (Control c in control.Controls)
            {
                if (c is PostControlButton)
                {
                    ((PostControlButton)c).WebUserControlName = ucName;
                    ((PostControlButton)c).PlaceHolderID = phId;
                }

                if (c.Controls.Count > 0)
                    PreparePostControlButtons(c, ucName, phId);
            }
        }

        /// <summary>
        /// The null tests run before the empty tests. So with ucName empty and phId absent, the
        /// placeholder error is the one written.
        /// </summary>
        private bool CheckRequest()
        {
            string response;

            if (Request.Params["ucName"] == null)
            {
                response = "<span style=\"color:red;\">vAjax Error: No control is specified for loading.</span>";
                Response.Write(response);
                return false;
            }

            if (Request.Params["phId"] == null)
            {
                response = "<span style=\"color:red;\">vAjax Error: No PlaceHolder is specified.</span>";
                Response.Write(response);
                return false;
            }

            if (string.IsNullOrEmpty(Request.Params["phId"]) == true)
            {
                response = "<span style=\"color:red;\">vAjax Error: No PlaceHolder is specified.</span>";
                Response.Write(response);
                return false;
            }

            if (string.IsNullOrEmpty(Request.Params["ucName"]) == true)
            {
                response = "<span style=\"color:red;\">vAjax Error: No control is specified for loading.</span>";
                Response.Write(response);
                return false;
            }

            return true;
        }

        private void RenderUserControl(Control control, string ucName, string phId)
        {
            StringBuilder sb = new StringBuilder();
            System.IO.StringWriter stringWriter = new System.IO.StringWriter(sb);
            Html32TextWriter writer = new Html32TextWriter(stringWriter);

            if (control.Controls.Count > 0)
            {
                if ((control.Controls[0] is System.Web.UI.HtmlControls.HtmlForm) == false)
                {
                    System.Web.UI.HtmlControls.HtmlForm form = new System.Web.UI.HtmlControls.HtmlForm();
                    int controlCount = control.Controls.Count;

                    // Adding a control to the form removes it from its old parent, so index 0
                    // always holds the next unmoved child. The count is taken first because the
                    // collection shrinks. Example: three children take three passes, leaving the
                    // form as the only child.
                    for (int i = 0; i < controlCount; i++)
                    {
                        form.Controls.Add(control.Controls[0]);
                    }

                    control.Controls.Add(form);
                }
            }

            // The buttons are stamped before rendering so each onclick carries the name and
            // placeholder.
            this.PreparePostControlButtons(control, ucName, phId);
            control.RenderControl(writer);
            Response.Write(sb.ToString());
        }

        /// <summary>
        /// On failure it writes an error and returns null, and both callers then skip rendering.
        /// </summary>
        private Control LoadUserControl(string ucName)
        {
            string path = this.GetUserControlPath(ucName);
            if ((string.IsNullOrEmpty(path) == true) || (System.IO.File.Exists(this.MapPath(path)) == false))
            {
                string error = "<span style=\"color:red;\">vAjax Error: Could not find the specified control in the " + m_ControlsListFile + " file or the path to the file does not exists.</span>";
                Response.Write(error);
                return null;
            }

            return this.LoadControl(path);
        }

        /// <summary>
        /// Matches on the server ID, not the ClientID, and recurses into child controls.
        /// </summary>
        private void InvokeEvent(Control control, string ctrlId)
        {
            foreach (Control c in control.Controls)
            {
                if (c is PostControlButton)
                {
                    if (((PostControlButton)c).ID == ctrlId)
                    {
                        ((PostControlButton)c).InvokeClick();
                        break;
                    }
                }

                if (c.Controls.Count > 0)
                    InvokeEvent(c, ctrlId);
            }


        }

    }
}
