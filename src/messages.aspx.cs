/*
 * Admin page that lists stored contact messages thirty per page, deletes one when the delete query
 * value is present, and builds a pager of page links. DA.GetMessages returns an open reader plus
 * the total count, and ShowPager uses that count together with the current pageIndex.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;
using sunlight.dataaccess;
using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace sunlight
{
    public partial class messages : sunlight.util.AdminPage
    {
        int pageIndex = 0;
        int pageSize = 30;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["delete"] != null)
            {
                DA.DeleteMessage(Convert.ToInt32(Request.QueryString["delete"]));
                // The redirect drops the delete value, so reloading the page does not repeat the
                // delete.
                Response.Redirect("~/messages.aspx");
            }

            // A p value that does not parse leaves page 0, and a negative one is raised to 0.
            if (Request.QueryString["p"] != null)
            {
                try
                {
                    pageIndex = Convert.ToInt32(Request.QueryString["p"]);
                } catch { }
                if (pageIndex < 0) pageIndex = 0;
            }

            int count = 0;
            IDataReader reader = DA.GetMessages(out count, pageIndex, pageSize);
            rptMessages.DataSource = reader;
            rptMessages.DataBind();
            // The reader is closed once the repeater has copied its rows.
            reader.Close();
            ShowPager(count);
            
        }

        private void ShowPager(int totalMessage)
        {
            StringBuilder sb = new StringBuilder();
            int totalPage = 0;

            // The page count rounds up: 65 messages at 30 per page give 3 pages, and 60 give 2.
            if (totalMessage % pageSize == 0)
            {
                totalPage = totalMessage / pageSize;
            }
            else
            {
                totalPage = totalMessage / pageSize + 1;
            }

            for (int i = 0; i <= totalPage - 1; i++)
            {
                // The first and last pages are always linked; other pages appear only within 5 of
                // the current page. For example, at pageIndex 10 of 30 pages the one-based labels
                // are 1, 6 to 16, and 30.
                if (i != 0 && i != totalPage - 1)
                {

                    if (System.Math.Abs(i - pageIndex) > 5)
                    {

                        continue;

                    }

                }
                sb.Append("&nbsp;");
                // The current page is shown without a link; labels are one-based while p stays
                // zero-based.
                if (i == pageIndex)
                {
                    sb.Append("<i>[" + (pageIndex + 1) + "]</i>");
                }
                else
                {
                    sb.Append("<a href=\"messages.aspx?p=" + i);
                    sb.Append("\"><i>[" + (i + 1) + "]</i></a>");
                }

            }
           
            ltrPager.Text = sb.ToString();
        }

    }
}
