/*
 * Reads a named request value as a boolean, looked up across query string, form, cookies and
 * server variables. It gives false when the value is absent or is not true or false.
 */
using System.Web;

namespace TraceNet.Utility
{
    public class UriUtil
    {
        public static bool GetParamValueInBool(string Key)
        {
            bool traceParam = false;
            object urlParam = HttpContext.Current.Request[Key];

            if (urlParam != null)
            {
                bool.TryParse(urlParam.ToString(), out traceParam);
            }

            return traceParam;
        }
    }
}
