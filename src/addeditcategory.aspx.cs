/*
 * Admin form that creates a category, or edits the one named by the id query value, including its
 * parent, its sequence and an icon file kept under ~/productpic. Page_Load works out the mode from
 * the query string on every request, and on first load only it fills the parent list and the
 * fields. btnSubmit_Click, which ASP.NET runs after Page_Load, relies on id and update_mode having
 * been set there. A successful save clears the cached category tree and returns to the category
 * list.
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
    public partial class addeditcategory : sunlight.util.AdminPage
    {
        /// <summary>
        /// Both are recomputed from the query string on each request, because page fields do not
        /// survive between requests.
        /// </summary>
        private bool update_mode = false;
        private int id = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                List<Category> rootcats = DA.GetRootCategories();
                ddlParent.DataSource = rootcats;
                ddlParent.DataTextField = "CategoryName";
                ddlParent.DataValueField = "CategoryId";
                ddlParent.DataBind();
                // The None item has value 0, which btnSubmit_Click stores as ParentId for a
                // category with no parent.
                ddlParent.Items.Insert(0, new ListItem("None", "0"));
            }

            // An id that does not parse, or is below 1, leaves id at 0, so the page falls back to
            // add mode instead of failing; for example id=abc and id=-3 both give a new category.
            if (Request.QueryString["id"] != null)
            {
                try
                {
                    id = Convert.ToInt32(Request.QueryString["id"]);
                }
                catch { }
                if (id < 1) id = 0;
            }

            if (id > 0)
                update_mode = true;

            if (!IsPostBack)
            {
                if (update_mode)
                {                    
                    Category category = DA.GetCategory(id);
                    if (category == null)
                        throw new ArgumentException("cannot find category.");

                    txtName.Text = category.CategoryName;
                    txtDesc.Text = category.Description;
                    
                    imgIcon.Visible = true;
                    imgIcon.ImageUrl = "~/productpic/" + category.Icon;                    

                    txtSeq.Text = category.Sequence.ToString();
                    // A ParentId of 0 leaves the None item inserted above selected.
                    if (category.ParentId != 0)
                    {
                        ddlParent.SelectedValue = category.ParentId.ToString();
                    }
                }
            }
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            // IsValid reflects the required and range validators; the save also stops when
            // RefuseScripts flags the posted icon file.
            if (!IsValid || RefuseScripts(fileIcon.PostedFile))
                return;

            Category category = null;
            if (update_mode)
            {
                category = DA.GetCategory(id);
                if (category == null)
                    throw new ArgumentException("cannot find category.");
            } else
            {
                category = new Category();
            }

            category.CategoryName = txtName.Text.Trim();
            category.Description = txtDesc.Text.Trim();

            // A new upload is stored under a GUID name that keeps only the client's extension,
            // e.g. icon.PNG becomes <guid>.PNG, so two uploads with the same name do not overwrite
            // each other.
            if (fileIcon.PostedFile.ContentLength > 0)
            {
                String fileName = Guid.NewGuid().ToString() + Path.GetExtension(fileIcon.PostedFile.FileName);
                fileIcon.PostedFile.SaveAs(Server.MapPath("~/productpic/" + fileName));
                category.Icon = fileName;
            } else
            {
                if (!update_mode)   // do not save icon if update mode.
                {
                    category.Icon = "noicon.png";      // use default icon if add mode
                }
            }

            // Deleting the icon applies only in edit mode and only when nothing new was uploaded;
            // the shared noicon.png file is never removed, and a failed delete still resets the
            // icon to the default.
            if (chkDelIcon.Checked && update_mode && fileIcon.PostedFile.ContentLength == 0)
            {
                try
                {
                    if (category.Icon != "noicon.png")
                        File.Delete(Server.MapPath("~/productpic/" + category.Icon));

                } catch { }
                category.Icon = "noicon.png";
            }
            

            category.ParentId = Convert.ToInt32(ddlParent.SelectedValue);
            // Converting the sequence text here relies on the required and range validators having
            // passed.
            category.Sequence = Convert.ToInt32(txtSeq.Text.Trim());

            if (update_mode)
            {
                // A positive result from UpdateCategory means the move under the chosen parent was
                // refused; the page then shows an alert and returns before the cache is cleared or
                // the redirect happens.
                int result = DA.UpdateCategory(category);
                if (result > 0)
                {
                    Page.ClientScript.RegisterClientScriptBlock(typeof(Object), "error", "alert('You cannot move this category into specified parent category.');", true);
                    return;
                }                    

            }
            else
            {
                DA.CreateCategory(category);
            }

            // Removing the cats entry makes prodnav rebuild its category tree on the next request.
            Cache.Remove("cats");
            Response.Redirect("~/categorylist.aspx");

        }
    }
}
