/*
 * Shows the products kept in the session's wishlist with today's date; processPrice gives each
 * line total, using the special price unless that price is zero.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using sunlight.model;
using System.Web.UI.WebControls;

namespace sunlight
{
    public class wishlist : Page
    {
        protected header header1;
        protected menu menu1;
        protected Literal ltrDate;
        protected Repeater rptProduct;
        protected footer footer1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // With no wishlist in the session the page returns before binding, so the repeater
            // stays empty and no date is shown.
            if (Session["wishlist"] == null) return;
            List<Product> wl = (List<Product>)Session["wishlist"];
            rptProduct.DataSource = wl;
            rptProduct.DataBind();
            ltrDate.Text = DateTime.Now.ToString("dddd, dd MMM yyyy");
        }
        protected object processPrice(object price, object specialPrice, object quantity)
        {
            // Example: price 20, special 0 and quantity 3 give 60; with special 15 the result is
            // 45.
            if (Convert.ToDouble(specialPrice) == 0) return Convert.ToDouble(price) * Convert.ToDouble(quantity);
            else return Convert.ToDouble(specialPrice) * Convert.ToDouble(quantity);
        }
    }
}
