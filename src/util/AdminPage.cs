using System;
using System.Web;
using System.Web.UI;
using System.Configuration;
using System.IO;

namespace sunlight.util
{
    public class AdminPage : Page
    {
        protected override void OnInit(EventArgs e)
        {
            // Runs in OnInit so the redirect happens before Page_Load. The bypassadmin setting
            // "true" skips the sign-in check.
            if (Session["adminflag"] == null && ConfigurationManager.AppSettings["bypassadmin"] != "true")
            {
                Response.Redirect("~/admin.aspx");
            }
            base.OnInit(e);
        }

        /// <summary>
        /// Uploads are kept in productpic/ under their own extension, so a file that the web server
        /// would run as code is refused with an alert. Returns true when one is.
        /// </summary>
        protected bool RefuseScripts(params HttpPostedFile[] files)
        {
            string[] scripts = { ".aspx", ".asmx", ".ashx", ".axd", ".asp", ".cshtml", ".vbhtml", ".rem", ".soap", ".svc" };
            foreach (HttpPostedFile file in files)
            {
                if (Array.IndexOf(scripts, Path.GetExtension(file.FileName).Trim().ToLower()) >= 0)
                {
                    ClientScript.RegisterClientScriptBlock(typeof(Object), "error", "alert('This type of file cannot be uploaded.');", true);
                    return true;
                }
            }
            return false;
        }
    }
}
