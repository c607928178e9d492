/*
 * Admin page that lists the category tree and deletes the one category picked by the chkcat form
 * field. The repeater is bound on first load and again after each delete attempt, and the cached
 * category tree is then cleared so prodnav reloads it.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using sunlight.dataaccess;
using System.Collections.Generic;
using sunlight.model;
using System.IO;

namespace sunlight
{
    public partial class categorylist : sunlight.util.AdminPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                rptCats.DataSource = DA.GetCategoryTree();
                rptCats.DataBind();
                // The browser confirm runs before the postback, so cancelling it stops the delete.
                btnDelete.Attributes.Add("onclick", "return confirm('Are you sure? This will delete all the products in this category.');");
            }

        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            if (Request.Form["chkcat"] != null)
            {
                int catId = Convert.ToInt32(Request.Form["chkcat"]);
                Category category = DA.GetCategory(catId);

                if (category != null)
                {
                    // A positive result means the category still has subcategories and was not
                    // deleted. Only when it was deleted is its icon file removed, and never the
                    // shared noicon.png.
                    if (DA.DeleteCategory(catId) > 0)     // check if any subcategory exists
                    {
                        Page.ClientScript.RegisterClientScriptBlock(typeof(Object), "error", "alert('You cannot delete this category since it still contains sub categories.');", true);
                    }
                    else
                    {
                        // delete its icon
                        try
                        {
                            if (category.Icon != "noicon.png")
                                File.Delete(Server.MapPath("~/productpic/" + category.Icon));
                        }
                        catch { }
                    }
                }
            }
            rptCats.DataSource = DA.GetCategoryTree();
            rptCats.DataBind();

            Cache.Remove("cats");
        }
    }
}
