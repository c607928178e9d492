/*
 * Menu user control that appends the session wishlist's item count to the shopping list link, e.g.
 * " (3)"; when no wishlist exists yet, the link text is left alone.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using sunlight.model;
using System.Collections.Generic;

namespace sunlight
{
    public partial class menu : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["wishlist"] != null)
            {
                List<Product> wl = (List<Product>)Session["wishlist"];              
                lnkShoppingList.InnerText += " (" + wl.Count + ")";
            }
        }
    }
}
