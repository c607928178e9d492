namespace sunlight
{
    public partial class aboutus
    {
        protected global::sunlight.header header1;
        protected global::sunlight.menu menu1;
        protected global::sunlight.prodnav prodnav1;
        protected global::sunlight.footer footer1;
    }
}
