/*
 * Renders the stored trace entries as an HTML table and writes it to the current response. A
 * header row names the current method and page from storage. One row per entry follows in serial
 * order, showing the indented call, elapsed time, return value, parameters and any exception, with
 * alternating row colours. Text taken from traced code is HTML-encoded. Rendering clears the
 * stored trace state, so each trace is shown once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Web;
using App.Utility.PerformanceTrace;

namespace TraceNet.Output
{
    public class PerformanceTraceOutput
    {

        private static string GetPerformanceTraceHTML()
        {
            List<TraceEntry> traceEntries = PerformanceTracer.GetTraceEntries();
            // A missing or empty trace produces an empty string rather than an empty table.
            if (traceEntries == null || traceEntries.Count == 0)
            {
                return string.Empty;
            }
            StringBuilder strBuilder = new StringBuilder();
            strBuilder = strBuilder.AppendFormat("<table style=\"font-family:Verdana;font-size:11pt\" cellpadding=\"5px\" cellspacing=\"2px\" width=\"100%\">");
            // The header row uses a fixed 10-pixel indent and shows 0 in its number column.
            strBuilder = strBuilder.AppendFormat("<tr style=\"background-color:{0}\"><td style=\"vertical-align:top;width:40px;\">{1}.</td><td style=\"padding-left:{2}px;\"><strong>{3} at {4}</strong></td></tr>"
                                                 , "#aaaaaa"
                                                 , 0
                                                 , 10
                                                 , HttpUtility.HtmlEncode(PerformanceTracer.GetCurrentlyExecutingMethodName())
                                                 , HttpUtility.HtmlEncode(PerformanceTracer.GetCurrentlyExecutingPageName())
                                                );
            for (int i = 0; i < traceEntries.Count; i++)
            {
                TraceEntry entry = traceEntries[i];
                strBuilder = strBuilder.AppendFormat("<tr style=\"background-color:{0}\"><td style=\"vertical-align:top;width:40px;\">{1}.</td><td style=\"padding-left:{2}px;\"><strong>{3}</strong> executed in <span style=\"color:green\"><strong>{4} millisecond(s)</strong></span><span> {5}</span><div>{6}</div><div>{7}</div></td></tr>"
                                                     , GetColor(i)
                                                     , entry.Serial
                                                     , entry.Indent + 10
                                                     , HttpUtility.HtmlEncode(entry.MethodName)
                                                     , entry.MilliSeconds
                                                     , GetReturnValue(entry.ReturnValue)
                                                     , GetParameterOutputs(entry.Parameters)
                                                     , GetException(entry.Exception)
                                                    );
            }
            strBuilder = strBuilder.AppendFormat("</table>");
            // Clearing resets the trace list, the serial counter and the current method and page
            // in both session and application state.
            PerformanceTracer.ClearTraceEntries();
            return strBuilder.ToString();
        }

        private static string GetParameterOutputs(Hashtable hashtable)
        {
            // Entries with no parameters render nothing, and the hashtable is expected to be
            // non-null here.
            if (hashtable.Count == 0) return string.Empty;

            StringBuilder strBuilder = new StringBuilder();
            strBuilder = strBuilder.AppendFormat("<div><strong>Parameters:</strong></div>");
            strBuilder = strBuilder.AppendFormat("<div><table cellpadding=\"0px\" cellspacing=\"0px\" style=\"color:green;\">");
            // Hashtable order is not defined, so parameters may appear in a different order from
            // the method signature.
            foreach (object key in hashtable.Keys)
            {
                strBuilder = strBuilder.AppendFormat("<tr><td>{0}={1}</td></tr>", HttpUtility.HtmlEncode(key.ToString()), HttpUtility.HtmlEncode(hashtable[key].ToString()));
            }
            strBuilder = strBuilder.AppendFormat("</table></div>");
            return strBuilder.ToString();
        }

        private static string GetReturnValue(object ReturnValue)
        {
            string returnval;
            if (ReturnValue == null)
            {
                // Void methods and methods returning null both leave ReturnValue null, so both
                // show as "void or null".
                returnval = "void or null";
            }
            else
            {
                returnval = ReturnValue.ToString();
            }
            StringBuilder strBuilder = new StringBuilder();
            strBuilder = strBuilder.AppendFormat(" [Return value = {0}]", HttpUtility.HtmlEncode(returnval));
            return strBuilder.ToString();
        }

        private static string GetException(Exception ex)
        {
            StringBuilder strBuilder = new StringBuilder();
            if(ex==null) return string.Empty;

            strBuilder = strBuilder.AppendFormat("<div><strong style=\"color:Red\">Exception occurred:</strong></div>");
            strBuilder = strBuilder.AppendFormat("<div><table cellpadding=\"0px\" cellspacing=\"0px\" style=\"color:green;\">");
            string exStackTrace = ex.StackTrace;
            // The stack trace is cut just before the first Castle frame to drop the proxy
            // plumbing. A match at position 0 leaves the trace whole.
            int idx = ex.StackTrace.IndexOf("at Castle.");
            if (idx > 0)
            {
                exStackTrace = ex.StackTrace.Substring(0, idx - 1).Trim();
            }
            strBuilder = strBuilder.AppendFormat("<tr><td>Exception type = {0}</td></tr>", HttpUtility.HtmlEncode(ex.GetType().ToString()));
            strBuilder = strBuilder.AppendFormat("<tr><td>Exception detail = \"{0}\" {1} </td></tr>", HttpUtility.HtmlEncode(ex.Message), HttpUtility.HtmlEncode(exStackTrace));
            strBuilder = strBuilder.AppendFormat("</table></div>");

            return strBuilder.ToString();
        }

        private static string GetColor(int index)
        {
            // Even row indexes get the darker shade, so rows alternate starting from the first
            // entry.
            if (index % 2 == 0)
            {
                return "#dddddd";
            }
            else
            {
                return "#eeeeee";
            }
        }

        public static void WritePerformanceTrace()
        {
            HttpContext.Current.Response.Write(GetPerformanceTraceHTML());
            // Storage is cleared here even when there was nothing to render.
            PerformanceTracer.ClearTraceEntries();
        }
    }
}
