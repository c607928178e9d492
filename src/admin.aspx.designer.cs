namespace sunlight
{
    public partial class admin
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::sunlight.header header1;
        protected global::sunlight.menu menu1;
        protected global::System.Web.UI.WebControls.TextBox txtPassword;
        protected global::System.Web.UI.WebControls.Button btnLogin;
        protected global::sunlight.footer footer1;
    }
}
