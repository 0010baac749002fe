/*
 * Renders stored trace entries as an HTML table for the response, then clears the stored trace.
 * GetPerformanceTraceHTML takes the serial-sorted entries from PerformanceTracer and adds a header
 * row naming the method and page last recorded by CalculateIndent. It then adds one row per entry,
 * built by private helpers that HTML-encode the text they emit. WritePerformanceTraceIfRequested
 * renders the table when the Trace request value parses as true or the viewer page is requested.
 * ClearCurrentPerformanceTrace discards stored entries on the viewer page and on requests that are
 * not .aspx, .asmx or .ashx.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using App.PerformanceTrace.Utility;
using System.IO;
using System.Web;

namespace App.PerformanceTrace.Output
{
    public class PerformanceTraceOutput
    {
        /// <summary>
        /// Gets the output html.
        /// </summary>
        /// <returns></returns>
        public static string GetPerformanceTraceHTML()
        {
            List<TraceEntry> entries = PerformanceTracer.GetTraceEntries();

            // Nothing is cleared when there is nothing to show.
            if (entries == null || entries.Count == 0)
            {
                return string.Empty;
            }

            StringBuilder builder = new StringBuilder();

            builder = builder.AppendFormat("<table cellpadding=\"5px\" cellspacing=\"2px\" width=\"100%\">");
            // The header row uses serial 0 and 10px padding.
            builder.AppendFormat("<tr style=\"background-color:{0}\"><td style=\"vertical-align:top;width:40px;\">{1}.</td><td style=\"padding-left:{2}px;\"><strong>{3} at {4}</strong></td></tr>", "#aaaaaa", 0, 10, HttpUtility.HtmlEncode(PerformanceTracer.GetCurrentlyExecutingMethodName()), HttpUtility.HtmlEncode(PerformanceTracer.GetCurrentlyExecutingPageName()));

            for (int i = 0; i < entries.Count; i++)
            {
                TraceEntry entry = entries[i];

                // Padding is the indent plus 10; CalculateIndent gives 7 per stack frame, so a
                // first System.Web frame at index 3 yields 21 and renders as 31px. Row colour
                // follows list position, not serial.
                builder.AppendFormat("<tr style=\"background-color:{0}\"><td style=\"vertical-align:top;width:40px;\">{1}.</td><td style=\"padding-left:{2}px;\"><strong>{3}</strong> executed in <span style=\"color:green\"><strong>{4} millisecond(s)</strong></span><span> {5}</span><div>{6}</div><div>{7}</div></td></tr>",
                    GetColor(i), entry.Serial, entry.Indent + 10, HttpUtility.HtmlEncode(entry.MethodName), entry.MilliSeconds, GetReturnValue(entry.ReturnValue) ,GetParameterOutputs(entry.Parameters), GetException(entry.Exception));
            }

            builder = builder.AppendFormat("</table>");               

            // Rendering consumes the trace: the four trace keys are cleared in both session and
            // application state, so the next render shows only later calls.
            PerformanceTracer.ClearTraceEntries();

            return builder.ToString();
        }

        /// <summary>
        /// Gets the parameter outputs.
        /// </summary>
        /// <param name="hashtable">The hashtable.</param>
        /// <returns></returns>
        private static string GetParameterOutputs(Hashtable hashtable)
        {
            if (hashtable.Count == 0) return string.Empty;

            StringBuilder sb = new StringBuilder();

            sb = sb.AppendFormat("<div><strong>Parameters:</strong></div>");
            sb = sb.AppendFormat("<div><table cellpadding=\"0px\" cellspacing=\"0px\" style=\"color:green;\">");

            // Hashtable enumeration does not follow declaration order, so parameters can appear in
            // any order.
            foreach (object key in hashtable.Keys)
            {
                sb = sb.AppendFormat("<tr><td>{0}={1}</td></tr>", HttpUtility.HtmlEncode(key.ToString()), HttpUtility.HtmlEncode(hashtable[key].ToString()));
            }

            sb = sb.AppendFormat("</table></div>");

            return sb.ToString();
        }

        /// <summary>
        /// Gets the return value.
        /// </summary>
        /// <param name="ReturnValue">The return value.</param>
        /// <returns></returns>
        private static string GetReturnValue(object ReturnValue)
        {
            string retValue;

            // Void methods and methods that returned null both show the same text.
            if (ReturnValue == null)
            {
                retValue = "void or null";
            }
            else
            {
                retValue = ReturnValue.ToString();
            }

            StringBuilder sb = new StringBuilder();

            sb = sb.AppendFormat(" [Return value = {0}]", HttpUtility.HtmlEncode(retValue));
            return sb.ToString();
        }

        /// <summary>
        /// Gets the exception.
        /// </summary>
        /// <param name="ex">The ex.</param>
        /// <returns></returns>
        private static string GetException(Exception ex)
        {
            StringBuilder sb = new StringBuilder();

            if (ex == null) return string.Empty;

            sb = sb.AppendFormat("<div><strong style=\"color:Red\">Exception occurred:</strong></div>");
            sb = sb.AppendFormat("<div><table cellpadding=\"0px\" cellspacing=\"0px\" style=\"color:green;\">");

            // remove all reference's to Castle.*, their not related to the exception
            string stackTrace = ex.StackTrace;
            // Keeps only the frames before the first Castle frame. Substring stops one character
            // before the match, and Trim drops the leftover line break. A match at position 0
            // leaves the trace whole.
            int pos = ex.StackTrace.IndexOf("at Castle.");
            if (pos > 0)
            {
                stackTrace = ex.StackTrace.Substring(0, pos - 1).Trim();
            }

            sb = sb.AppendFormat("<tr><td>Exception type = {0}</td></tr>", HttpUtility.HtmlEncode(ex.GetType().ToString()));
            sb = sb.AppendFormat("<tr><td>Exception detail = \"{0}\" {1} </td></tr>", HttpUtility.HtmlEncode(ex.Message), HttpUtility.HtmlEncode(stackTrace));

            sb = sb.AppendFormat("</table></div>");

            return sb.ToString();
        }

        /// <summary>
        /// Gets the color.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        private static string GetColor(int index)
        {
            // Even indexes get the darker grey, so rows alternate starting with #dddddd.
            if (index % 2 == 0)
            {
                return "#dddddd";
            }
            else
            {
                return "#eeeeee";
            }
        }

        public static void WritePerformanceTraceIfRequested(string performanceViewerPageName)
        {
            // HttpRequest's indexer searches query string, form, cookies and server variables, so
            // Trace=true from any of them renders the trace on any page.
            if (UriUtil.GetParamValueInBool("Trace"))
            {
                System.Web.HttpContext.Current.Response.Write(PerformanceTraceOutput.GetPerformanceTraceHTML());
            }
            else
            {
                // only output trace to the performance viewer page on the dam
                string currentPage = System.Web.HttpContext.Current.Request.Url.AbsolutePath;
                // ToAbsolute turns an app-relative path such as ~/x.aspx into the full virtual
                // path, so it can be compared case-insensitively with the request path.
                performanceViewerPageName = System.Web.VirtualPathUtility.ToAbsolute(performanceViewerPageName);

                if (String.Compare(currentPage, performanceViewerPageName, true) == 0)
                {
                    System.Web.HttpContext.Current.Response.Write(PerformanceTraceOutput.GetPerformanceTraceHTML());
                }
            }
        }

        public static void ClearCurrentPerformanceTrace(string performanceViewerPageName)
        {
            string currentPage = System.Web.HttpContext.Current.Request.Url.AbsolutePath;
            performanceViewerPageName = System.Web.VirtualPathUtility.ToAbsolute(performanceViewerPageName);

            // Also clears on any request whose lower-cased extension is not .aspx, .asmx or .ashx,
            // such as a .css file or a path with no extension.
            if (String.Compare(currentPage, performanceViewerPageName, true) == 0 ||  Array.IndexOf(".aspx,.asmx,.ashx".Split(','), Path.GetExtension(currentPage).ToLower()) < 0)
            {
                // clear trace since we are on the trace page, otherwise the previous trace info will be displayed
                PerformanceTracer.ClearTraceEntries();
            }
        }
    }
}
