/*
 * Serves its page markup only; its load handler runs no code.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace sunlight
{
    public class sessionkeeper : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
