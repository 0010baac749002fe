/*
 * Keeps the trace in the session, with a list of entries under "TraceInfo" and a running call
 * counter under "Serial". The interceptor writes both, and the renderer reads and clears them.
 * Tracing is switched on per request by a request value named Trace.
 */
using System;
using System.Web;
using System.Collections.Generic;
using App.PerformanceTrace.HttpUtil;

namespace App.PerformanceTrace.Output
{
    public class PerformanceTracer
    {
        public static void StoreEntry(TraceEntry entry)
        {
            List<TraceEntry> lstTrace = HttpContext.Current.Session["TraceInfo"] as List<TraceEntry>;
            if (lstTrace == null)
            {
                lstTrace = new List<TraceEntry>();
            }
            lstTrace.Add(entry);
            // Writing the list back keeps a newly created list in the session after the first
            // entry.
            HttpContext.Current.Session["TraceInfo"] = lstTrace;   
        }

        public static List<TraceEntry> GetTraceEntries()
        {
            List<TraceEntry> lstTrace = HttpContext.Current.Session["TraceInfo"] as List<TraceEntry>;
            if (lstTrace == null) return new List<TraceEntry>();

            // Sorts in place by serial, so the session list itself is reordered.
            lstTrace.Sort(new TraceComparer());

            return lstTrace;
        }

        public static void ClearTraceEntries()
        {
            HttpContext.Current.Session["TraceInfo"] = null;
            HttpContext.Current.Session["Serial"] = null;
        }

        public static int GetSerial()
        {
            
            object objSerial = HttpContext.Current.Session["Serial"];
            int intSerial = 0;
            if (objSerial != null)
            {
                intSerial = Convert.ToInt32(objSerial);
            }

            intSerial++;
            HttpContext.Current.Session["Serial"] = intSerial;

            return intSerial;
        }

        public static bool TraceEnabled {
            get {
                return UriUtil.GetParamValueInBool("Trace");  
            } 
        }
    }
}
