namespace sunlight
{
    public partial class contactus
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::sunlight.header header1;
        protected global::sunlight.menu menu1;
        protected global::sunlight.prodnav prodnav1;
        protected global::System.Web.UI.WebControls.TextBox txtName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected global::System.Web.UI.WebControls.TextBox txtEmail;
        protected global::System.Web.UI.WebControls.TextBox txtPhone;
        protected global::System.Web.UI.WebControls.TextBox txtMessage;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected global::System.Web.UI.WebControls.Button btnSend;
        protected global::sunlight.footer footer1;
    }
}
