namespace sunlight
{
    public partial class addeditcategory
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::sunlight.header header1;
        protected global::sunlight.adminmenu adminmenu1;
        protected global::System.Web.UI.WebControls.TextBox txtName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected global::System.Web.UI.WebControls.TextBox txtDesc;
        protected global::System.Web.UI.WebControls.Image imgIcon;
        protected global::System.Web.UI.WebControls.CheckBox chkDelIcon;
        protected global::System.Web.UI.HtmlControls.HtmlInputFile fileIcon;
        protected global::System.Web.UI.WebControls.TextBox txtSeq;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected global::System.Web.UI.WebControls.RangeValidator RangeValidator1;
        protected global::System.Web.UI.WebControls.DropDownList ddlParent;
        protected global::System.Web.UI.WebControls.Button btnSubmit;
        protected global::sunlight.footer footer1;
    }
}
