using System;
using System.Web;
using System.Web.UI;
using sunlight.dataaccess;

namespace sunlight.util
{
    /// <summary>
    /// HTTP module that, after each request whose handler is a Page, raises a view counter kept in
    /// application state; on every tenth view it records a stat under the first day of the current
    /// month and resets the counter to zero.
    /// </summary>
    public class StatHandler : IHttpModule
    {
        public void Dispose()
        {
        }

        /// <summary>
        /// 页面执行后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void context_PostRequest(object sender, EventArgs e)
        {
            HttpApplication _app = (HttpApplication)sender;
            // Requests served by handlers that are not pages, such as .ashx handlers, are not
            // counted.
            if (_app.Context.CurrentHandler is Page)
            {
                // The count is read, raised and written under the application lock, so views from
                // requests on other threads are neither lost nor written twice.
                _app.Application.Lock();
                try
                {
                    if (_app.Application["viewcount"] == null)
                    {
                        _app.Application["viewcount"] = 0;
                    }
                    int intViewCount = Convert.ToInt32(_app.Application["viewcount"]);
                    intViewCount++;
                    _app.Application["viewcount"] = intViewCount;

                    if (intViewCount % 10 == 0)
                    {
                        // The date is midnight on the first of the current local month, so every
                        // view in a month is recorded under the same date; the counter is reset at
                        // each multiple of 10, so when only this module writes it, the count
                        // passed is 10.
                        DA.AddStat(new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1, 0, 0, 0), intViewCount);
                        _app.Application["viewcount"] = 0;
                    }
                }
                finally
                {
                    _app.Application.UnLock();
                }
            }
        } 
         
        public void Init(HttpApplication context)
        {
            // Runs for each HttpApplication instance the runtime creates, so each instance
            // subscribes its own handler.
            context.PostRequestHandlerExecute += new System.EventHandler(this.context_PostRequest);
        }
 
    }
}
