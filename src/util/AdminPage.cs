using System;
using System.Web;
using System.Web.UI;
using System.Configuration;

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
    }
}
