namespace sunlight
{
    public partial class _Default
    {
        protected global::sunlight.header header1;
        protected global::sunlight.menu menu1;
        protected global::sunlight.prodnav prodnav1;
        protected global::System.Web.UI.WebControls.Repeater rptProd;
        protected global::sunlight.footer footer1;
    }
}
