/*
 * ASP.NET page code-behind that declares four user-control fields and does no work when it loads.
 */
using System;

namespace sunlight
{
    public class delivery : System.Web.UI.Page
    {
        protected header header1;
        protected menu menu1;
        protected prodnav prodnav1;
        protected footer footer1;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
