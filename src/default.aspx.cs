/*
 * Home page that shows the hot products in a repeater, three per table row, each with a price
 * literal and a CSS class picked by hotness. The product list is shared across requests through
 * the application cache.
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
using System.Web.Caching;

namespace sunlight
{
    public partial class _Default : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            List<Product> prod = null;

            if (Cache["hotprod"] != null)
                prod = (List<Product>)Cache["hotprod"];
            else
            {
                prod = DA.GetHotProducts();
                // The entry has an absolute 15-minute expiry. Changes made by the admin pages
                // reach this list only after it expires, because they clear cats, not hotprod.
                Cache.Insert("hotprod", prod, null, DateTime.Now.AddMinutes(15), System.Web.Caching.Cache.NoSlidingExpiration);
            }

            rptProd.DataSource = prod;
            rptProd.DataBind();
        }

        protected void rptProd_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            Literal ltrPrice = e.Item.FindControl("ltrPrice") as Literal;
            if (ltrPrice != null)
            {
                Product p = e.Item.DataItem as Product;
                // A price of 0 shows Contact for pricing. A special price is shown beside the
                // struck-out price only when it is above 0 and below the price; e.g. 20 and 15
                // give <strike>$20.00</strike> $15.00.
                if (p.Price > 0)
                {
                    if (p.SpecialPrice < p.Price && p.SpecialPrice > 0)
                    {
                        ltrPrice.Text = "<strike>$" + p.Price.ToString("###0.00") + "</strike>&nbsp;<span style=\"color: red;\">$" + p.SpecialPrice.ToString("###0.00") + "</span>";
                    }
                    else
                    {
                        ltrPrice.Text = "$" + p.Price.ToString("###0.00");
                    }
                } else {
                    ltrPrice.Text = "Contact for pricing";
                }
                
            }

            // Items at indices 2, 5, 8 and so on close the current row, which gives three products
            // per row.
            if (e.Item.ItemIndex % 3 == 2)
            {
                Literal ltrNL = e.Item.FindControl("ltrNL") as Literal;
                if (ltrNL != null)
                {
                    ltrNL.Text = "</tr><tr>";
                }
            }
        }

        /// <summary>
        /// Hotness above 0 gets the hotproduct class.
        /// </summary>
        protected string GetCssClass(object hotness)
        {
            if (Convert.ToInt32(hotness) > 0)
                return "hotproduct";
            else
                return "product";
        }
    }
}
