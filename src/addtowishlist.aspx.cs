/*
 * Answers wishlist calls by changing a per-session list of products and writing back only the
 * list's item count. One query value picks the action: id adds a fresh copy of that product with
 * quantity 1, delindex removes an entry by zero-based position, and updateindex edits one by
 * one-based position. Response.End then stops the page, so nothing else is rendered.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using sunlight.dataaccess;
using System.Collections.Generic;
using sunlight.model;

namespace sunlight
{
    public partial class addtowishlist : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The list lives in session state and is created on first use; menu.ascx reads the
            // same entry to show its count.
            if (Session["wishlist"] == null)
            {                
                Session["wishlist"] = new List<Product>();
            }

            List<Product> wl = (List<Product>)Session["wishlist"];

            if (Request.QueryString["id"] != null)
            {
                int prodId = Convert.ToInt32(Request.QueryString["id"]);
                Product product = DA.GetProduct(prodId);
                if (product != null)
                {
                    // Each add stores a separate product object, so adding the same id twice gives
                    // two entries.
                    product.Quantity = 1;
                    wl.Add(product);
                }
            } else if (Request.QueryString["delindex"] != null)
            {
                int index = Convert.ToInt32(Request.QueryString["delindex"]);
                wl.RemoveAt(index);
            } else if (Request.QueryString["updateindex"] != null)
            {
                int index = Convert.ToInt32(Request.QueryString["updateindex"]);
                
                // updateindex counts from 1, so updateindex=1 edits wl[0].
                Product p = wl[index - 1];

                if (Request.QueryString["description"] != null)
                    p.Description = Request.QueryString["description"];
                
                // Each number is read on its own, so one that does not parse leaves only its own
                // field unchanged.
                double d;
                if (double.TryParse(Request.QueryString["price"], out d))
                    p.Price = d;
                if (double.TryParse(Request.QueryString["specialprice"], out d))
                    p.SpecialPrice = d;
                if (double.TryParse(Request.QueryString["quantity"], out d))
                    p.Quantity = d;
    
            }

            Response.Write(wl.Count.ToString());

            Response.End();
            
        }
    }
}
