using System;

namespace App.PerformanceTrace.Utility
{
    public class UriUtil
    {
        /// <summary>
        /// Query Request string send as Boolean
        /// </summary>
        /// <param name="Key">Key value </param>
        public static bool GetParamValueInBool(string Key)
        {
            bool ParamBoolean = false;
            // The indexer looks in the query string, form, cookies and server variables, not just
            // the URL.
            object param = System.Web.HttpContext.Current.Request[Key];
            if (param != null)
            {
                // A missing or unparsable value stays false.
                Boolean.TryParse(param.ToString(), out ParamBoolean);
            }
            return ParamBoolean;
        }
    }
}
