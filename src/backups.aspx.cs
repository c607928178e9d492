/*
 * Admin page that passes the file names found in ~/backups to the markup through the files array,
 * binds DA.GetStat to a repeater, and offers a button that removes product pictures no longer
 * referenced.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using sunlight.dataaccess;
using System.Collections.Generic;

namespace sunlight
{
    public partial class backups : sunlight.util.AdminPage
    {
        protected String[] files;
        protected void Page_Load(object sender, EventArgs e)
        {
            files = Directory.GetFiles(Server.MapPath("~/backups"));
            for (int i = 0; i < files.Length; i++)
            {
                files[i] = Path.GetFileName(files[i]);
            }
            rptStat.DataSource = DA.GetStat();
            rptStat.DataBind();
        }

        protected void btnDel_Click(object sender, EventArgs e)
        {
            List<String> picsInUse = DA.PicsInUse();
            
            String[] picFiles = Directory.GetFiles(Server.MapPath("~/productpic"));
            foreach (String f in picFiles)
            {
                // A file is kept when its name appears in DA.PicsInUse or ends with noicon.png;
                // the match uses the file name only and is case-sensitive.
                if (!f.EndsWith("noicon.png") && !picsInUse.Contains(Path.GetFileName(f))) {
                    File.Delete(f);
                }
            }
        }
    }
}
