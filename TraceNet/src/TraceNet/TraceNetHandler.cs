/*
 * An HTTP handler that writes the pending trace HTML and then clears it. It requires session state
 * so that traces held in the session are visible.
 */
using System.Web.SessionState;
using System.Web;
using TraceNet.Output;

namespace TraceNet
{
    public class TraceNetHandler : IHttpHandler, IRequiresSessionState
    {
        #region IHttpHandler Members

        public void ProcessRequest(HttpContext context)
        {
            PerformanceTraceOutput.WritePerformanceTrace();
        }

        public bool IsReusable
        {
            get { return false; }
        }

        #endregion
    }
}
