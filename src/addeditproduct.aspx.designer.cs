namespace sunlight
{
    public partial class addeditproduct
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::sunlight.header header1;
        protected global::sunlight.adminmenu adminmenu1;
        protected global::System.Web.UI.WebControls.TextBox txtName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected global::System.Web.UI.WebControls.TextBox txtDesc;
        protected global::System.Web.UI.WebControls.TextBox txtAdminComment;
        protected global::System.Web.UI.WebControls.Image imgIconBig;
        protected global::System.Web.UI.WebControls.CheckBox chkDelIconBig;
        protected global::System.Web.UI.HtmlControls.HtmlInputFile fileIconBig;
        protected global::System.Web.UI.WebControls.CheckBox chkAutoThumbnail;
        protected global::System.Web.UI.WebControls.Image imgIconSmall;
        protected global::System.Web.UI.WebControls.CheckBox chkDelIconSmall;
        protected global::System.Web.UI.HtmlControls.HtmlInputFile fileIconSmall;
        protected global::System.Web.UI.WebControls.TextBox txtDesc1;
        protected global::System.Web.UI.WebControls.CheckBox chkDelSpecs1;
        protected global::System.Web.UI.HtmlControls.HtmlInputFile fileSpecs1;
        protected global::System.Web.UI.WebControls.TextBox txtDesc2;
        protected global::System.Web.UI.WebControls.CheckBox chkDelSpecs2;
        protected global::System.Web.UI.HtmlControls.HtmlInputFile fileSpecs2;
        protected global::System.Web.UI.WebControls.TextBox txtPrice;
        protected global::System.Web.UI.WebControls.RangeValidator RangeValidator1;
        protected global::System.Web.UI.WebControls.TextBox txtSpecialPrice;
        protected global::System.Web.UI.WebControls.RangeValidator RangeValidator2;
        protected global::System.Web.UI.WebControls.DropDownList ddlCats;
        protected global::System.Web.UI.WebControls.TextBox txtHotness;
        protected global::System.Web.UI.WebControls.CheckBox chkOnSpecial;
        protected global::System.Web.UI.WebControls.Button btnSubmit;
        protected global::sunlight.footer footer1;
    }
}
