namespace sunlight
{
    public partial class privacypolicy
    {
        protected global::sunlight.header header1;
        protected global::sunlight.menu menu1;
        protected global::sunlight.footer footer1;
    }
}
