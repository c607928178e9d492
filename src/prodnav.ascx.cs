/*
 * Category navigation control that shows every top-level category plus the subcategories of the
 * one being viewed. Page_Load finds the category from catid, or from the product named by prodid;
 * it keeps the exact id for highlighting and climbs to the parent for filtering. The tree comes
 * from the application cache entry cats, which the admin pages clear after edits.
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
using sunlight.dataaccess;

namespace sunlight
{
    public partial class prodnav : System.Web.UI.UserControl
    {
        private int categoryId = 0;
        /// <summary>
        /// The category actually being viewed, used to bold and mark it, while categoryId may move
        /// to its parent.
        /// </summary>
        private int actualCategoryId = 0;
        protected List<Category> categories = null;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["catid"] != null)
            {
                categoryId = Convert.ToInt32(Request.QueryString["catid"]);
            } else if (Request.QueryString["prodid"] != null)
            {
                Product prod = DA.GetProduct(Convert.ToInt32(Request.QueryString["prodid"]));
                if (prod != null)
                {
                    categoryId = prod.CategoryId;
                }
            } 

            actualCategoryId = categoryId;

            if (categoryId > 0)
            {
                Category cat = DA.GetCategory(categoryId);
                if (cat != null)
                {
                    // Moving to the parent keeps a subcategory's siblings in the list; e.g.
                    // viewing 7 under parent 2 lists the roots and all children of 2, with 7
                    // highlighted.
                    if (cat.ParentId > 0)
                    {
                        categoryId = cat.ParentId;
                    }
                } else
                {
                    // An unknown id falls back to showing top-level categories only.
                    categoryId = 0;
                }
            }

            List<Category> cats = (List<Category>)Cache["cats"];
            if (cats == null)
            {
                cats = DA.GetCategoryTree();
                Cache["cats"] = cats;
            }

            categories = new List<Category>();

            foreach (Category cat in cats)
            {
                if (cat.ParentId == 0 || cat.ParentId == categoryId)
                {
                    categories.Add(cat);
                }
            }
        }

        protected string DisplayCategoryName(Category c)
        {
            String catname = c.Indentor;
            // The result is the Indentor text plus "(4)" when four products are counted, wrapped
            // in <b> when it is the viewed category.
            if (c.ProductCount > 0) catname += "(" + c.ProductCount + ")";
            if (c.CategoryId == actualCategoryId)
            {
                catname = "<b>" + catname + "</b>";
            }
            return catname;
        }

        protected string DisplayCssClass(Category c)
        {
            if (c.CategoryId == actualCategoryId)
            {
                return "class=\"selected\"";
            }

            return string.Empty;
        }

    }
}
