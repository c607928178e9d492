/*
 * Admin login page. btnLogin_Click compares the typed password with the adminpassword app setting;
 * on a match it sets Session["adminflag"] and moves to the category list, and on a mismatch it
 * only shows an alert.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace sunlight
{
    public partial class admin : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void btnLogin_Click(object sender, EventArgs e)
        {
            String pass = ConfigurationManager.AppSettings["adminpassword"];
            if (txtPassword.Text != pass)
            {
                Page.ClientScript.RegisterClientScriptBlock(typeof(Object), "error", "alert('Incorrect password.');", true);
            }
            else
            {
                // productdetails checks this session flag to decide whether to show its edit link.
                Session["adminflag"] = 1;
                Response.Redirect("~/categorylist.aspx");
            }
            
        }
    }
}
