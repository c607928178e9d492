namespace sunlight
{
    public partial class categorylist
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::sunlight.header header1;
        protected global::sunlight.adminmenu adminmenu1;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.Repeater rptCats;
        protected global::sunlight.footer footer1;
    }
}
