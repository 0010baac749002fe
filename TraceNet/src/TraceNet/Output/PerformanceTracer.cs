/*
 * Holds the shared trace state and works out the context for each traced call. Entries, the serial
 * counter and the current method and page go through Storage under fixed keys. They land in
 * application state for web-method calls and in the session otherwise. CalculateIndent walks the
 * stack to the first System.Web frame, uses its depth as the indent and names the page method from
 * a nearby frame. TraceEnabled decides whether the factory builds proxies.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Web;
using App.Interceptor.Utility;
using App.Utility.PerformanceTrace;
using TraceNet.Utility;

namespace TraceNet.Output
{
    public class PerformanceTracer
    {
        public static void StoreEntry(TraceEntry entry)
        {
            List<TraceEntry> traceEntries = Storage.GetObject("TraceInfo") as List<TraceEntry>;
            if (traceEntries == null)
            {
                traceEntries = new List<TraceEntry>();
            }
            traceEntries.Add(entry);
            // The store is chosen by the first entry's web-method flag, so the whole list follows
            // the first traced call of the trace.
            Storage.SetObject("TraceInfo", traceEntries, traceEntries[0].IsWebMethod);
        }

        public static int CalculateIndent(ref bool isWebMethod)
        {
            StackTrace stackTrace = new StackTrace();

            #region Find out the starting point of library callers stack frames

            // Frames are scanned from innermost outward, so the first System.Web match is the one
            // nearest the traced call.
            for (int i = 0; i < stackTrace.FrameCount; i++)
            {
                string assemblyName = stackTrace.GetFrame(i).GetMethod().ReflectedType.Assembly.GetName().Name;
                if (string.Compare(assemblyName, "System.Web", true) == 0)
                {
                    // The page method is read a fixed number of frames before the System.Web
                    // frame, one fewer on POST requests. If that frame is ProcessRequest, the call
                    // is treated as a web method and a frame further back is used instead.
                    int methodIndex = i - 2;
                    if (IsPostBack)
                    {
                        methodIndex = i - 1;
                    }
                    string methodName = stackTrace.GetFrame(methodIndex).GetMethod().Name;
                    isWebMethod = false;
                    if (methodName == "ProcessRequest")
                    {
                        methodIndex = i - 10;
                        isWebMethod = true;
                        methodName = stackTrace.GetFrame(methodIndex).GetMethod().Name;
                    }

                    #region Method Name and Page name

                    methodName = string.Format("{0}()", methodName);
                    string pageName = stackTrace.GetFrame(methodIndex).GetMethod().ReflectedType.ToString();
                    if (!isWebMethod)
                    {
                        // The _Default page class maps to Default.aspx. Other pages use their
                        // reflected type name with .aspx, and web methods use .asmx.
                        if (string.Compare(pageName, "_Default", true) == 0)
                        {
                            pageName = "Default";
                        }
                        pageName = string.Format("{0}.aspx", pageName);
                    }
                    else
                    {
                        pageName = string.Format("{0}.asmx", pageName);
                    }

                    #endregion

                    SetCurrentlyExecutingMethodInfo(methodName, pageName, isWebMethod);
                    // The indent grows by 7 per frame of depth, so a System.Web frame at index 4
                    // gives an indent of 28.
                    return i * 7;
                }
            }

            #endregion

            // With no System.Web frame on the stack, the indent is 0 and isWebMethod keeps its
            // incoming value.
            return 0;
        }

        public static List<TraceEntry> GetTraceEntries()
        {
            List<TraceEntry> traceEntries = Storage.GetObject("TraceInfo") as List<TraceEntry>;
            if (traceEntries == null) return new List<TraceEntry>();
            // Sorting happens in place on the stored list itself.
            traceEntries.Sort(new TraceComparer());
            return traceEntries;
        }

        public static void ClearTraceEntries()
        {
            Storage.ClearStorage();
        }

        public static int GetSerial(bool isWebMethod)
        {
            object objSerial = Storage.GetObject("Serial");
            int serial = 0;
            if (objSerial != null)
            {
                serial = Convert.ToInt32(objSerial);
            }
            // Serials start at 1 and rise by one per traced call until storage is cleared.
            serial++;
            Storage.SetObject("Serial", serial, isWebMethod);
            return serial;
        }

        public static void SetCurrentlyExecutingMethodInfo(string methodName, string pageName, bool isWebMethod)
        {
            Storage.SetObject("CurrentMethod", methodName, isWebMethod);
            Storage.SetObject("CurrentPage", pageName, isWebMethod);
        }

        public static string GetCurrentlyExecutingMethodName()
        {
            return (Storage.GetObject("CurrentMethod") == null) ? string.Empty : Storage.GetObject("CurrentMethod").ToString();
        }

        public static string GetCurrentlyExecutingPageName()
        {
            return (Storage.GetObject("CurrentPage") == null) ? string.Empty : Storage.GetObject("CurrentPage").ToString();
        }

        public static bool IsPostBack
        {
            get
            {
                return (HttpContext.Current.Request.RequestType == "POST");
            }
        }

        public static bool TraceEnabled
        {
            get
            {
                // Requests without an Accept-Language header never trace. Otherwise a Trace=true
                // request value or the Tracing app setting turns tracing on.
                if (HttpContext.Current.Request.UserLanguages == null)
                {
                    return false;
                }
                else
                {
                    bool traceFlag = UriUtil.GetParamValueInBool("Trace");
                    if (!traceFlag) traceFlag = Config.TracingEnabled;
                    return traceFlag;
                }
            }
        }
    }
}
