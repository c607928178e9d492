/*
 * Public product listing driven by the query string: catid shows one category with its description
 * and count, kw without catid shows search results, and neither shows the newly added products
 * with no pager. Both paged views pass page, page size and the popularity or price sort flag to
 * DA.GetProducts, which fills the total that ShowPager turns into page links and sort links. The
 * repeater lays products out three to a row through rptProd_ItemDataBound, which also writes each
 * price text. GetCssClass maps a hotness value to a CSS class name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using sunlight.model;
using sunlight.dataaccess;
using System.Text;
using sunlight.util;

namespace sunlight
{
    public class products : System.Web.UI.Page
    {
        /// <summary>
        /// Filled by one of the three branches in Page_Load and bound to the repeater at its end.
        /// </summary>
        List<Product> productlist;
        protected header header1;
        protected menu menu1;
        protected prodnav prodnav1;
        protected Literal ltrInfo;
        protected Literal ltrPager;
        protected Repeater rptProd;
        protected Literal ltrPager2;
        protected footer footer1;

        private int categoryId = 0;
        private int pageIndex = 0;
        private int pageSize = 18;
        private string keyword = string.Empty;
        /// <summary>
        /// At most one of the two sort flags is set; an unknown sort value leaves both false and
        /// the default order.
        /// </summary>
        private bool sortByPopularity = false;
        private bool sortByPrice = false;
        
        protected void Page_Load(object sender, EventArgs e)
        {
            
            #region request control
            if (Request.QueryString["kw"] != null)
            {
                keyword = Request.QueryString["kw"];
            }
            if (Request.QueryString["catid"] != null)
            {
                try { categoryId = Convert.ToInt32(Request.QueryString["catid"]); }
                catch { }
            }
            if (Request.QueryString["p"] != null)
            {
                try { pageIndex = Convert.ToInt32(Request.QueryString["p"]); }
                catch { }
                if (pageIndex < 0) pageIndex = 0;
            }

            if (Request.QueryString["sort"] != null)
            {
                if (Request.QueryString["sort"] == "popularity") sortByPopularity = true;
                else if (Request.QueryString["sort"] == "price") sortByPrice = true;
            }
            #endregion

            int total = 0;
            // A category takes precedence: with catid above 0 any kw is ignored and string.Empty
            // is passed instead.
            if (categoryId > 0)
            {
                productlist = DA.GetProducts(categoryId, string.Empty, out total, pageIndex, pageSize, sortByPopularity, sortByPrice);

                // The category tree is shared in the application cache under "cats"; admin delete
                // and move clear it so it is rebuilt here. It is read once, as a clear may come
                // between two reads.
                List<Category> cats = (List<Category>)Cache["cats"];
                if (cats == null)
                {
                    cats = DA.GetCategoryTree();
                    Cache["cats"] = cats;
                }
                foreach (Category c in cats)
                {
                    // Only a category with a non-empty description adds text; the two line breaks
                    // separate it from the count that follows.
                    if (c.CategoryId == categoryId && c.Description.Length > 0)
                    {
                        ltrInfo.Text = c.Description + "<br /><br />";
                    }
                }

                if (total == 0)
                {
                    ltrInfo.Text += "There is currently no product in this category. Try looking into its sub-categories, or check back later.";
                }
                else
                {
                    ltrInfo.Text += total + " product(s) in this category.";
                }

                ShowPager(total);
            }
            else
            {
                // With neither a category nor a keyword, new products are shown without a pager
                // and total stays 0.
                if (string.IsNullOrEmpty(keyword))
                {
                    productlist = DA.GetNewProducts();
                    ltrInfo.Text = "Here is a list of our newly added products.";
                }
                else
                {
                    productlist = DA.GetProducts(0, keyword, out total, pageIndex, pageSize, sortByPopularity, sortByPrice);
                    ltrInfo.Text = "Search returned " + total + " product(s).";
                    ShowPager(total);
                }
            }

            rptProd.DataSource = productlist;
            rptProd.DataBind();
        }

        private void ShowPager(int totalProduct)
        {
            StringBuilder sb = new StringBuilder();
            // Same ceiling division and five-page window as in productlist; e.g. 19 products at 18
            // per page gives 2 pages.
            int totalpage = (totalProduct % pageSize == 0) ? totalProduct / pageSize : (totalProduct / pageSize + 1);
            for (int i = 0; i <= totalpage - 1; i++)
            {
                if (i != 0 && i != (totalpage - 1) && (Math.Abs(i - pageIndex) > 5))
                {
                    continue;
                }
                if (i == pageIndex)
                {
                    // The current page is rendered as an anchor without href in the pagerselected
                    // class, so it is not a link.
                    sb.Append("<a class=\"pagerselected\">" + (pageIndex + 1).ToString() + "</a>");
                }
                else
                {
                    sb.Append("<a class=\"pager\" href=\"products.aspx?p=" + i);
                    // Links carry catid or kw, matching the branch Page_Load took, plus the
                    // current sort, so paging keeps the view and its order.
                    if (categoryId > 0)
                    {
                        sb.Append("&catid=" + categoryId);
                    }
                    else
                    {
                        sb.Append("&kw=" + Server.UrlEncode(keyword));
                    }
                    if (sortByPopularity)
                    {
                        sb.Append("&sort=popularity");
                    }
                    else if (sortByPrice)
                    {
                        sb.Append("&sort=price");
                    }

                    sb.Append("\">" + (i + 1).ToString() + "</a>");
                }
            }
            
            // Sort links appear only when there is at least one page; each keeps the current page
            // index and filter.
            if (totalpage > 0)
            {
                sb.Append("&nbsp;&nbsp;&nbsp;&nbsp;Sort by:&nbsp;");
                sb.Append("<a href=\"products.aspx?p=" + pageIndex.ToString());
                if (categoryId > 0)
                {
                    sb.Append("&catid=" + categoryId);
                }
                else
                {
                    sb.Append("&kw=" + Server.UrlEncode(keyword));
                }
                // Name adds no sort parameter, so both flags stay false and the default order is
                // used.
                sb.Append("\">Name</a>");

                sb.Append("&nbsp;|&nbsp;");
                sb.Append("<a href=\"products.aspx?p=" + pageIndex.ToString());
                if (categoryId > 0)
                {
                    sb.Append("&catid=" + categoryId);
                }
                else
                {
                    sb.Append("&kw=" + Server.UrlEncode(keyword));
                }
                sb.Append("&sort=popularity\">Popularity</a>");

                sb.Append("&nbsp;|&nbsp;");
                sb.Append("<a href=\"products.aspx?p=" + pageIndex.ToString());
                if (categoryId > 0)
                {
                    sb.Append("&catid=" + categoryId);
                }
                else
                {
                    sb.Append("&kw=" + Server.UrlEncode(keyword));
                }
                sb.Append("&sort=price\">Price</a>");
            }

            // The same markup fills the pagers above and below the list.
            ltrPager.Text = sb.ToString();
            ltrPager2.Text = sb.ToString();
        }

        protected void rptProd_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            Literal ltrPrice = e.Item.FindControl("ltrPrice") as Literal;
            // Items whose template has no ltrPrice control are skipped.
            if (ltrPrice != null)
            {
                Product p = e.Item.DataItem as Product;
                // A price of 0 or less shows the contact text instead of an amount.
                if (p.Price > 0)
                {
                    // The special price shows only when it is above 0 and below the regular price;
                    // e.g. 20 and 15 give a struck-out $20.00 and a red $15.00, while 20 and 25
                    // show just $20.00.
                    if (p.SpecialPrice < p.Price && p.SpecialPrice > 0)
                    {
                        // The format "###0.00" gives two decimals and no thousands separator:
                        // 1234.5 becomes 1234.50.
                        ltrPrice.Text = "<strike>$" + p.Price.ToString("###0.00") + "</strike>&nbsp;<span style=\"color: red;\">$" + p.SpecialPrice.ToString("###0.00") + "</span>";
                    }
                    else
                    {
                        ltrPrice.Text = "$" + p.Price.ToString("###0.00");
                    }
                }
                else
                {
                    ltrPrice.Text = "Contact for pricing";
                }
            }

            // add </tr><tr>
            if (e.Item.ItemIndex % 3 == 2)
            {
                // Items 2, 5, 8 and so on close the row after every third product; header and
                // footer items have index -1 and never match.
                Literal ltrNL = e.Item.FindControl("ltrNL") as Literal;
                if (ltrNL != null)
                {
                    ltrNL.Text = "</tr><tr>";
                }
            }
        }
        protected string GetCssClass(object hotness)
        {
            // Convert.ToInt32 turns null into 0, so a missing or non-positive hotness gets the
            // plain product class.
            if (Convert.ToInt32(hotness) > 0) return "hotproduct";
            else return "product";
        }
    }
}
