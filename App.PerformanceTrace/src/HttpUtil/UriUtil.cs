/*
 * Reads a named request value as a bool, giving false when the value is absent or does not parse
 * as true or false.
 */
using System;
using System.Web;

namespace App.PerformanceTrace.HttpUtil
{
    public class UriUtil
    {
        public static bool GetParamValueInBool(string Key)
        {
            bool isTrace = false;

            object objTrace = HttpContext.Current.Request[Key];
            if (objTrace != null)
            {
                Boolean.TryParse(objTrace.ToString(), out isTrace);
            } 

            return isTrace;
        }
    }
}
