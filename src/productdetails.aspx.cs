/*
 * Product page that loads the product named by prodid, fills the back-to-category link, and
 * formats the two specs attachments as inline images or download links. Admins, recognised by the
 * session flag set on the login page or by the bypassadmin setting, see an edit link that returns
 * here; for everyone else the admin comment is blanked before the markup reads p.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using sunlight.model;
using sunlight.dataaccess;
using System.IO;

namespace sunlight
{
    public partial class productdetails : System.Web.UI.Page
    {
        int productId = 0;
        protected Product p;

        /// <summary>
        /// Same rules as the home page: a price of 0 gives Contact for pricing, and a special price
        /// is shown only when it is above 0 and below the price; e.g. 20 and 25 show just $20.00.
        /// </summary>
        protected string GetPriceLiteral(double price, double specialPrice)
        {
            if (price > 0)
            {
                if (specialPrice < price && specialPrice > 0)
                {
                    return "<strike>$" + price.ToString("###0.00") + "</strike>&nbsp;<span style=\"color: red;\">$" + specialPrice.ToString("###0.00") + "</span>";
                }
                else
                {
                    return "$" + price.ToString("###0.00");
                }
            }
            else
            {
                return "Contact for pricing";
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["prodid"] != null)
            {
                try
                {
                    // An unparseable prodid leaves productId at 0, which is still looked up, while
                    // a missing prodid throws.
                    productId = Convert.ToInt32(Request.QueryString["prodid"]);
                } catch { }
            } else
            {
                throw new ArgumentException("prodid missing.");
            }

            p = DA.GetProduct(productId);
            if (p == null)
            {
                throw new Exception("cannot find product.");
            }

            if (Session["adminflag"] != null || ConfigurationManager.AppSettings["bypassadmin"] == "true")
            {
                lnkAdminEdit.Visible = true;
                // The current absolute URL is passed encoded as returnurl, which addeditproduct
                // follows after saving because its host matches.
                lnkAdminEdit.HRef = "addeditproduct.aspx?id=" + productId + "&returnurl=" + Server.UrlEncode(Request.Url.AbsoluteUri);
            } else
            {
                p.AdminComment = string.Empty;      // hide admin comment if not admin.
            }

            // Newlines become <br /> for HTML display; both text fields must be non-null here.
            p.AdminComment = p.AdminComment.Replace("\n", "<br />");
            p.Description = p.Description.Replace("\n", "<br />");
            lnkGoCategory.Text = "&lt;&nbsp;Back to " + p.CategoryName;
            lnkGoCategory.NavigateUrl = "~/products.aspx?catid=" + p.CategoryId;

            if (!string.IsNullOrEmpty(p.Specs1))
            {
                // The extension is lower-cased, so .JPG counts as an image. The four image types
                // are shown inline, and anything else becomes a link labelled with Desc1.
                String ext = Path.GetExtension(p.Specs1).ToLower();

                if ((ext == ".jpg") || (ext == ".jpeg") || (ext == ".png") || (ext == ".gif"))
                {
                    ltrSpecs1.Text = "<img src=\"productpic/" + p.Specs1 + "\" alt=\"\" style=\"max-width: 100%;\" />";
                }
                else
                {
                    ltrSpecs1.Text = "<a target=\"_blank\" href=\"productpic/" + p.Specs1 + "\">Click to download " + p.Desc1 + "</a>";
                }
            }

            if (!string.IsNullOrEmpty(p.Specs2))
            {
                // The second attachment gets the same choice, labelled with Desc2.
                String ext = Path.GetExtension(p.Specs2).ToLower();

                if ((ext == ".jpg") || (ext == ".jpeg") || (ext == ".png") || (ext == ".gif"))
                {
                    ltrSpecs2.Text = "<img src=\"productpic/" + p.Specs2 + "\" alt=\"\" style=\"max-width: 100%;\" />";
                }
                else
                {
                    ltrSpecs2.Text = "<a target=\"_blank\" href=\"productpic/" + p.Specs2 + "\">Click to download " + p.Desc2 + "</a>";
                }
            }
        }
    }
}
