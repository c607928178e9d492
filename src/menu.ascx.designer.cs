namespace sunlight
{
    public partial class menu
    {
        protected global::System.Web.UI.HtmlControls.HtmlAnchor lnkShoppingList;
    }
}
