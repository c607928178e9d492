/*
 * Checks the login form's trimmed name and password; on success sets the session flag that
 * AdminPage's OnInit checks and goes to the admin home, otherwise shows the error label and clears
 * both boxes.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using sunlight.dataaccess;
using sunlight.util;

namespace sunlight
{	
	public partial class admin : Page
	{

        protected void btnLogin_Click(object sender, EventArgs e)
        {
            if (DA.AuthenticateUser(txtUsername.Text.Trim(), txtPassword.Text.Trim()))
            {
                Session["adminflag"] = "true";
                Response.Redirect("adm_home.aspx");
            }
            else
            {
                lblErr.Visible = true;
                txtUsername.Text = string.Empty;
                txtPassword.Text = string.Empty;
            }
        }
    }
}
