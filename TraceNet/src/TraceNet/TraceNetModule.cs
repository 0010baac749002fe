/*
 * After each handler runs, appends the trace HTML to the response when the request carries
 * Trace=true and targets an .aspx, .asmx or .ashx path.
 */
using System;
using System.Web.SessionState;
using System.Web;
using TraceNet.Utility;
using TraceNet.Output;
using System.IO;

namespace TraceNet
{
    public class TraceNetModule : IHttpModule, IRequiresSessionState
    {
        #region IHttpModule Members

        public void Dispose()
        {
        }

        public void Init(HttpApplication application)
        {
            application.PostRequestHandlerExecute += new EventHandler(Application_PostRequestHandlerExecute);
        }

        void Application_PostRequestHandlerExecute(object source, EventArgs e)
        {
            string requestUrl = HttpContext.Current.Request.Url.AbsolutePath;

            // ToLower makes the extension check case-insensitive, so Page.ASPX also matches. Other
            // paths, such as static files, never get trace output.
            if (UriUtil.GetParamValueInBool("Trace") && Array.IndexOf(".aspx,.asmx,.ashx".Split(','), Path.GetExtension(requestUrl).ToLower()) >= 0)
            {
                // Trace Page
                PerformanceTraceOutput.WritePerformanceTrace();
            }
        }

        #endregion
    }
}
