/*
 * Admin form that creates a product, or edits the one named by the id query value, covering text
 * fields, prices, category, hotness, the special flag and four optional files under ~/productpic:
 * two specs attachments, a big icon and a small icon. Page_Load sets the mode from the query
 * string on every request and fills the controls on first load. btnSubmit_Click then loads or
 * creates the product, applies uploads and delete checkboxes, parses the numbers with fallbacks,
 * saves, clears the cached category tree and redirects. Each uploaded file gets a fresh GUID-based
 * name.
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
using System.Drawing;
using sunlight.util;

namespace sunlight
{
    public partial class addeditproduct : sunlight.util.AdminPage
    {
        /// <summary>
        /// Recomputed from the query string on every request; btnSubmit_Click depends on Page_Load
        /// having set them first.
        /// </summary>
        private bool update_mode = false;
        private int id = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Bound only on first load, because view state keeps the items for postbacks; each
                // item shows the category's Indentor text.
                List<Category> cats = DA.GetCategoryTree(false);
                ddlCats.DataSource = cats;
                ddlCats.DataTextField = "Indentor";
                ddlCats.DataValueField = "CategoryId";
                ddlCats.DataBind();      
          
            }

            // An id that does not parse, or is not positive, leaves id at 0, which means add mode.
            if (Request.QueryString["id"] != null)
            {
                try
                {
                    id = Convert.ToInt32(Request.QueryString["id"]);
                } catch { }
                if (id < 1) id = 0;
            }

            if (id > 0)
                update_mode = true;

            if (!IsPostBack)
            {
                if (update_mode)
                {                    
                    Product prod = DA.GetProduct(id);
                    if (prod == null)
                        throw new ArgumentException("cannot find product.");

                    txtName.Text = prod.ProductName;
                    txtDesc.Text = prod.Description;
                    txtAdminComment.Text = prod.AdminComment;
                    
                    imgIconBig.Visible = true;
                    imgIconBig.ImageUrl = "~/productpic/" + prod.IconBig;
                    imgIconSmall.Visible = true;
                    imgIconSmall.ImageUrl = "~/productpic/" + prod.IconSmall;
                    // Prices are shown with two decimals and no group separators, e.g. 1234.5
                    // becomes 1234.50.
                    txtPrice.Text = prod.Price.ToString("###0.00");
                    ddlCats.SelectedValue = prod.CategoryId.ToString();

                    txtHotness.Text = prod.Hotness.ToString();
                    // OnSpecial is stored as an int flag: 1 for checked and 0 otherwise.
                    chkOnSpecial.Checked = (prod.OnSpecial == 1);
                    txtDesc1.Text = prod.Desc1;
                    txtDesc2.Text = prod.Desc2;
                    txtSpecialPrice.Text = prod.SpecialPrice.ToString("###0.00");
                }
            }
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            // Stops when a validator fails or when RefuseScripts flags any of the four posted
            // files.
            if (!IsValid || RefuseScripts(fileSpecs1.PostedFile, fileSpecs2.PostedFile, fileIconBig.PostedFile, fileIconSmall.PostedFile))
                return;

            Product prod = null;
            if (update_mode)
            {
                prod = DA.GetProduct(id);
                if (prod == null)
                    throw new ArgumentException("cannot find product.");
            } else
            {
                prod = new Product();
            }

            prod.ProductName = txtName.Text.Trim();
            prod.Description = txtDesc.Text.Trim();
            prod.AdminComment = txtAdminComment.Text.Trim();

            // For Specs1, a new upload replaces the stored name. Without an upload, add mode
            // stores an empty name, and edit mode clears the file only when its delete box is
            // ticked, so an unticked box keeps the existing attachment.
            if (fileSpecs1.PostedFile.ContentLength > 0)
            {
                String fileName = Guid.NewGuid().ToString() + Path.GetExtension(fileSpecs1.PostedFile.FileName);
                fileSpecs1.PostedFile.SaveAs(Server.MapPath("~/productpic/" + fileName));
                prod.Specs1 = fileName;
            } else
            {
                if (!update_mode) {
                    prod.Specs1 = string.Empty;
                } else if (chkDelSpecs1.Checked) {
                    if (prod.Specs1 != string.Empty)
                        File.Delete(Server.MapPath("~/productpic/" + prod.Specs1));
                    prod.Specs1 = string.Empty;                
                }
            }
            prod.Desc1 = txtDesc1.Text.Trim();


            // Specs2 follows the same rules as Specs1, with its own upload and delete box.
            if (fileSpecs2.PostedFile.ContentLength > 0)
            {
                String fileName = Guid.NewGuid().ToString() + Path.GetExtension(fileSpecs2.PostedFile.FileName);
                fileSpecs2.PostedFile.SaveAs(Server.MapPath("~/productpic/" + fileName));
                prod.Specs2 = fileName;
            }
            else
            {
                if (!update_mode)
                {
                    prod.Specs2 = string.Empty;
                }
                else if (chkDelSpecs2.Checked)
                {
                    if (prod.Specs2 != string.Empty)
                        File.Delete(Server.MapPath("~/productpic/" + prod.Specs2));
                    prod.Specs2 = string.Empty;
                }
            }
            prod.Desc2 = txtDesc2.Text.Trim();


            // The names from before this request let the delete checkboxes below tell whether an
            // icon was just replaced, so a ticked delete box is ignored for an icon that received
            // a new file.
            String oldIconBig = prod.IconBig, oldIconSmall = prod.IconSmall;
            if (fileIconBig.PostedFile.ContentLength > 0)
            {
                String fileName = Guid.NewGuid().ToString() + Path.GetExtension(fileIconBig.PostedFile.FileName);
                fileIconBig.PostedFile.SaveAs(Server.MapPath("~/productpic/" + fileName));
                prod.IconBig = fileName;

                // With auto thumbnail ticked, the small icon is generated from the saved big icon
                // and written as a PNG named s_ plus the big file name plus .png, e.g.
                // s_<guid>.jpg.png. Any failure is swallowed and leaves IconSmall as it was.
                if (chkAutoThumbnail.Checked)
                {
                    // auto create thumb
                    try
                    {
                        System.Drawing.Image image = System.Drawing.Image.FromFile(Server.MapPath("~/productpic/" + fileName));
                        Bitmap thumb = ImageHelper.GetThumbnail(image);
                        String thumbPath = "s_" + fileName + ".png";
                        thumb.Save(Server.MapPath("~/productpic/" + thumbPath), System.Drawing.Imaging.ImageFormat.Png);
                        prod.IconSmall = thumbPath;
                        thumb.Dispose();
                        image.Dispose();
                    } catch { }
                    
                }

            }
            else
            {
                if (!update_mode)   // do not save icon if update mode.
                {
                    prod.IconBig = "noicon.png";      // use default icon if add mode
                }
            }

            // An uploaded small icon is used only when auto thumbnail is off; otherwise the
            // generated one, if any, stands.
            if (fileIconSmall.PostedFile.ContentLength > 0 && !chkAutoThumbnail.Checked)
            {
                String fileName = Guid.NewGuid().ToString() + Path.GetExtension(fileIconSmall.PostedFile.FileName);
                fileIconSmall.PostedFile.SaveAs(Server.MapPath("~/productpic/" + fileName));
                prod.IconSmall = fileName;

            }
            else
            {
                // In add mode the default is applied only when no thumbnail was generated above.
                if (!update_mode && string.IsNullOrEmpty(prod.IconSmall))
                {
                    prod.IconSmall = "noicon.png";      // use default icon if add mode
                }
            }
            
            // prod.IconBig == oldIconBig is false when a new big icon was uploaded, so the fresh
            // file is never deleted. noicon.png itself is never removed, and the field is reset to
            // it even if the delete fails.
            if (chkDelIconBig.Checked && update_mode && prod.IconBig == oldIconBig)
            {
                try
                {
                    if (prod.IconBig != "noicon.png")
                        File.Delete(Server.MapPath("~/productpic/" + prod.IconBig));

                }
                catch { }
                prod.IconBig = "noicon.png";
            }


            // The same rule applies to the small icon. A generated thumbnail also changes
            // IconSmall, so ticking delete together with a new big icon and auto thumbnail keeps
            // the new thumbnail.
            if (chkDelIconSmall.Checked && update_mode && prod.IconSmall == oldIconSmall)
            {
                try
                {
                    if (prod.IconSmall != "noicon.png")
                        File.Delete(Server.MapPath("~/productpic/" + prod.IconSmall));

                }
                catch { }
                prod.IconSmall = "noicon.png";
            }


            // Text that does not parse gives a price of 0, which the shop pages show as Contact
            // for pricing.
            try
            {
                prod.Price = Convert.ToDouble(txtPrice.Text.Trim());
            } catch
            {
                prod.Price = 0;
            }

            try
            {
                prod.SpecialPrice = Convert.ToDouble(txtSpecialPrice.Text.Trim());
            }
            catch
            {
                prod.SpecialPrice = 0;
            }
            // A special price of 0, whether blank or unparseable, falls back to the normal price.
            // The shop pages show a special price only when it is above 0 and below the price, so
            // this means no special.
            if (prod.SpecialPrice == 0)
                prod.SpecialPrice = prod.Price;
            

            prod.CategoryId = Convert.ToInt32(ddlCats.SelectedValue);


            // Unparseable hotness becomes 0; the home page gives a product the hotproduct style
            // only when hotness is above 0.
            try
            {
                prod.Hotness = Convert.ToInt32(txtHotness.Text.Trim());
            }
            catch
            {
                prod.Hotness = 0;
            }

            prod.OnSpecial = (chkOnSpecial.Checked ? 1 : 0);
            

            if (update_mode)
            {
                DA.UpdateProduct(prod);
            }
            else
            {
                DA.CreateProduct(prod);
            }

            // Clearing cats makes prodnav reload its category tree, including the product counts
            // it displays.
            Cache.Remove("cats");

            Uri returnUrl;
            // returnurl is resolved against the current request URL, so relative and absolute
            // values both work, and it is followed only when its host and port match this request;
            // productdetails builds such a link for its edit button. Anything else, including an
            // unparseable value, goes to the product list.
            if (Request.QueryString["returnurl"] != null && Uri.TryCreate(Request.Url, Request.QueryString["returnurl"], out returnUrl) && returnUrl.Authority == Request.Url.Authority)
            {
                Response.Redirect(returnUrl.AbsoluteUri);
            } else
            {
                Response.Redirect("~/productlist.aspx");
            }

            
        }

    }
}
