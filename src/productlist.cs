/*
 * Admin product list that filters products by category and name keyword with paging, and lets
 * checked products be deleted or moved to another category. Category, keyword and page are read
 * from the query string on every request, postbacks included, so the button handlers compare
 * against the filters of the current URL. The dropdowns are filled and the list is bound only on a
 * first load. Each button ends in a redirect through btnGo_Click, which reloads the page with the
 * chosen filters so the list is bound again. Delete and move also clear the cached category tree
 * that the public product page reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using sunlight.dataaccess;
using sunlight.util;
using sunlight.model;

namespace sunlight
{
    public class productlist : AdminPage
    {
        protected HtmlForm form1;
        protected header header1;
        protected adminmenu adminmenu1;
        protected DropDownList ddlCats;
        protected TextBox txtName;
        protected Button btnGo;
        protected Button btnDelete;
        protected Literal ltrPager;
        protected Repeater rptProducts;
        protected Literal ltrPager2;
        protected DropDownList ddlMoveToCats;
        protected Button btnMove;
        protected footer footer1;

        /// <summary>
        /// Rows per page; it is passed to DA.GetProducts with pageIndex, and ShowPager divides the
        /// total by it.
        /// </summary>
        private int pageSize = 18;
        /// <summary>
        /// Stays 0 when catid is absent or not a number; 0 is also the value of the All item added
        /// to ddlCats.
        /// </summary>
        private int categoryId = 0;
        /// <summary>
        /// Zero-based page number; the pager displays it plus one.
        /// </summary>
        private int pageIndex = 0;
        string keyword = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                List<Category> cl = DA.GetCategoryTree(false);
                ddlCats.DataSource = cl;
                ddlCats.DataTextField = "Indentor";
                ddlCats.DataValueField = "CategoryId";
                ddlCats.DataBind();
                // Inserted after DataBind, which would replace the items; ddlMoveToCats gets no
                // All item, so a move targets one of the listed categories.
                ddlCats.Items.Insert(0, new ListItem("All", "0"));

                ddlMoveToCats.DataSource = cl;
                ddlMoveToCats.DataTextField = "Indentor";
                ddlMoveToCats.DataValueField = "CategoryId";
                ddlMoveToCats.DataBind();

                // The dialog's result is returned, so cancelling stops the postback and
                // btnDelete_Click does not run.
                btnDelete.Attributes.Add("onclick", "return confirm('Are you sure?');");
            }

            if (Request.QueryString["kw"] != null)
            {
                keyword = Request.QueryString["kw"];
            }
            if (Request.QueryString["catid"] != null)
            {
                // A non-numeric catid is ignored and leaves 0.
                try { categoryId = Convert.ToInt32(Request.QueryString["catid"]); }
                catch { }
            }
            if (Request.QueryString["p"] != null)
            {
                try { pageIndex = Convert.ToInt32(Request.QueryString["p"]); }
                catch { }
                // A p that is not a number stays 0, and a negative one is raised to 0.
                if (pageIndex < 0) pageIndex = 0;
            }

            if (!IsPostBack)
            {
                // Sets the filter controls from the URL so they match the list shown after a
                // redirect from btnGo_Click.
                if (categoryId > 0) ddlCats.SelectedValue = categoryId.ToString();
                if (!string.IsNullOrEmpty(keyword)) txtName.Text = keyword;

                PerformSearch();
            }
        }
        private void PerformSearch()
        {
            int total = 0;
            // total is filled with the count of all matches, not just this page, and drives the
            // pager.
            rptProducts.DataSource = DA.GetProducts(categoryId, keyword, out total, pageIndex, pageSize);
            rptProducts.DataBind();

            ShowPager(total);
        }

        protected void btnGo_Click(object sender, EventArgs e)
        {
            // Filters go into the query string so paging links and reloads keep them. The page is
            // kept only while the filters are the same; a new search starts at the first page.
            bool sameSearch = ddlCats.SelectedValue == categoryId.ToString() && txtName.Text.Trim() == keyword;
            Response.Redirect("~/productlist.aspx?catid=" + ddlCats.SelectedValue + "&kw=" + Server.UrlEncode(txtName.Text.Trim()) + "&p=" + (sameSearch ? pageIndex : 0));
        }

        private void ShowPager(int totalProduct)
        {
            StringBuilder sb = new StringBuilder();
            // Ceiling division: 40 products at 18 per page gives 2 full pages plus 1 for the
            // remaining 4, so 3; 36 gives exactly 2; 0 gives 0 and an empty pager.
            int totalpage = (totalProduct % pageSize == 0) ? totalProduct / pageSize : (totalProduct / pageSize + 1);
            for (int i = 0; i <= totalpage - 1; i++)
            {
                // Keeps the first page, the last page and those within 5 of the current one; e.g.
                // 20 pages at pageIndex 10 keeps pages 0, 5 to 15 and 19, displayed as 1, 6 to 16
                // and 20.
                if (i != 0 && i != (totalpage - 1) && (System.Math.Abs(i - pageIndex) > 5))
                {
                    continue;
                }
                sb.Append("&nbsp;");
                if (i == pageIndex)
                {
                    sb.Append("<i>[" + (pageIndex + 1).ToString() + "]</i>");
                }
                else
                {
                    // Each link carries the current category and URL-encoded keyword so moving
                    // between pages keeps the search.
                    sb.Append("<a href=\"productlist.aspx?p=" + i);
                    sb.Append("&catid=" + categoryId);
                    sb.Append("&kw=" + Server.UrlEncode(keyword));
                    sb.Append("\"><i>[" + (i + 1).ToString() + "]</i></a>");
                }
            }
            // The same markup fills the pagers above and below the list.
            ltrPager.Text = sb.ToString();
            ltrPager2.Text = sb.ToString();
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            if (Request.Form["chkprod"] != null)
            {
                // Every posted chkprod value arrives as one comma-joined string, e.g. "4,9,12",
                // which is split into product ids.
                string[] prods = Request.Form["chkprod"].Split(',');
                foreach (string s in prods)
                {
                    Product p = DA.GetProduct(Convert.ToInt32(s));
                    // Ids that are no longer found are skipped.
                    if (p != null)
                    {
                        DA.DeleteProduct(p.ProductId);
                        try
                        {
                            // Files are removed after the database row; noicon.png and empty spec
                            // names are left alone, and a failed delete skips the remaining files
                            // of that product only.
                            if (p.IconBig != "noicon.png") System.IO.File.Delete(Server.MapPath("~/productpic/" + p.IconBig));
                            if (p.IconSmall != "noicon.png") System.IO.File.Delete(Server.MapPath("~/productpic/" + p.IconSmall));
                            if (p.Specs1 != string.Empty) System.IO.File.Delete(Server.MapPath("~/productpic/" + p.Specs1));
                            if (p.Specs2 != string.Empty) System.IO.File.Delete(Server.MapPath("~/productpic/" + p.Specs2));
                        }
                        catch { }
                    }
                }

                // products.cs rebuilds the tree cached under "cats" on its next read after this
                // removal.
                Cache.Remove("cats");
            }
            // Redirects with the current filters, which rebinds the updated list; the filters are
            // unchanged, so the page number is kept, and the redirect ends this request.
            btnGo_Click(this, new EventArgs());
        }
        protected void btnMove_Click(object sender, EventArgs e)
        {
            if (Request.Form["chkprod"] != null)
            {
                string[] prods = Request.Form["chkprod"].Split(',');
                // Read once; every checked product found is given this category.
                int catid = Convert.ToInt32(ddlMoveToCats.SelectedValue);
                foreach (string s in prods)
                {
                    Product p = DA.GetProduct(Convert.ToInt32(s));
                    if (p != null)
                    {
                        p.CategoryId = catid;
                        // Each product is loaded, changed and saved in full, one call per id.
                        DA.UpdateProduct(p);
                    }
                }

                Cache.Remove("cats");
            }
            btnGo_Click(this, new EventArgs());
        }

    }
}
