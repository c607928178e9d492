/*
 * Contact form whose send button stores the visitor's name, email, phone and message through
 * DA.AddMessage and then shows a thank-you alert.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using sunlight.dataaccess;

namespace sunlight
{
    public partial class contactus : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void btnSend_Click(object sender, EventArgs e)
        {
            // Each field is HTML-encoded before storage, so the saved text holds entities such as
            // &lt; in place of markup.
            DA.AddMessage(Server.HtmlEncode(txtName.Text), Server.HtmlEncode(txtEmail.Text), Server.HtmlEncode(txtPhone.Text), Server.HtmlEncode(txtMessage.Text));
            Page.ClientScript.RegisterClientScriptBlock(typeof(Object), "sent", "alert('Thank you. Your message was sent.');", true);
        }
    }
}
