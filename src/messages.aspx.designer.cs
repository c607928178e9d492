namespace sunlight
{
    public partial class messages
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::sunlight.header header1;
        protected global::sunlight.adminmenu adminmenu1;
        protected global::System.Web.UI.WebControls.Literal ltrPager;
        protected global::System.Web.UI.WebControls.Repeater rptMessages;
        protected global::sunlight.footer footer1;
    }
}
