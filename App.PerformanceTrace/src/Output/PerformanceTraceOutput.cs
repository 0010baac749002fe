/*
 * Renders the session trace as an HTML table with one row per entry in serial order, then clears
 * the trace and the serial counter so the next render starts again at serial 1. Each row shows the
 * serial, the encoded method name, the elapsed milliseconds and the encoded parameters, indented
 * relative to the first entry.
 */
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Text;

namespace App.PerformanceTrace.Output
{
    public class PerformanceTraceOutput
    {
        public static string GetPerformanceTraceHTML()
        {
            List<TraceEntry> lstTrace = PerformanceTracer.GetTraceEntries();
            if (lstTrace == null || lstTrace.Count == 0)
            {
                return string.Empty;
            }

            StringBuilder sb = new StringBuilder();
            // Indent is made relative to the first entry and shifted by 10px, so entry indents of
            // 70 and 84 give paddings of 10 and 24 px.
            int offset = lstTrace[0].Indent;

            sb = sb.AppendFormat("<table cellpadding=\"5px\" cellspacing=\"2px\" width=\"100%\">");
            for (int i = 0; i < lstTrace.Count; i++)
            {
                TraceEntry t = lstTrace[i];
                sb = sb.AppendFormat("<tr style=\"background-color:{2}\"><td style=\"vertical-align:top;width:40px;\">{0}.</td><td style=\"padding-left:{1}px;\"><strong>{3}</strong> executed in <span style=\"color:green\"><strong>{4} millisecond(s)</strong></span><div>{5}</div></td></tr>",
                    t.Serial, t.Indent - offset + 10, GetColor(i), HttpUtility.HtmlEncode(t.MethodName), t.MilliSeconds, GetParameterOutputs(t.Parameters));

            }
            sb = sb.AppendFormat("</table>");

            PerformanceTracer.ClearTraceEntries();

            return sb.ToString();
        }

        private static string GetParameterOutputs(Hashtable hashtable)
        {
            if (hashtable.Count == 0) return string.Empty;

            StringBuilder sb = new StringBuilder();
            sb = sb.AppendFormat("<div><strong>Parameters:</strong></div>");
            sb = sb.AppendFormat("<div><table cellpadding=\"0px\" cellspacing=\"0px\" style=\"color:green;\">");
            // Hashtable key order is not the declared parameter order, so parameters may be listed
            // in any order.
            foreach (object key in hashtable.Keys)
            {
                object value = hashtable[key];
                sb = sb.AppendFormat("<tr><td>{0}={1}</td></tr>", HttpUtility.HtmlEncode(key.ToString()), HttpUtility.HtmlEncode(value == null ? string.Empty : value.ToString()));
            }
            sb = sb.AppendFormat("</table></div>");

            return sb.ToString();

        }

        /// <summary>
        /// Alternates row shading by index, with even rows darker and odd rows lighter.
        /// </summary>
        private static string GetColor(int index)
        {
            if (index % 2 == 0)
                return "#dddddd";
            else
                return "#eeeeee";
        }
    }
}
