namespace sunlight
{
    public partial class backups
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::sunlight.header header1;
        protected global::sunlight.adminmenu adminmenu1;
        protected global::System.Web.UI.WebControls.Button btnDel;
        protected global::System.Web.UI.WebControls.Repeater rptStat;
        protected global::sunlight.footer footer1;
    }
}
