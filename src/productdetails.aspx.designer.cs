namespace sunlight
{
    public partial class productdetails
    {
        protected global::sunlight.header header1;
        protected global::sunlight.menu menu1;
        protected global::sunlight.prodnav prodnav1;
        protected global::System.Web.UI.WebControls.HyperLink lnkGoCategory;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor lnkAdminEdit;
        protected global::System.Web.UI.WebControls.Literal ltrSpecs1;
        protected global::System.Web.UI.WebControls.Literal ltrSpecs2;
        protected global::sunlight.footer footer1;
    }
}
