/*
 * Keeps trace state in ASP.NET stores. Values are read from the session first and then from
 * application state. They are written to application state for web-method calls and to the session
 * otherwise. Clearing nulls the four trace keys in both stores.
 */
using System.Web;

namespace App.Interceptor.Utility
{
    public class Storage
    {
        public static object GetObject(string Key)
        {
            object value = null;
            // A session value wins, and application state is only consulted when there is no
            // session or the session holds null for the key.
            if (HttpContext.Current.Session != null)
            {
                value = HttpContext.Current.Session[Key];
            }
            if (value == null)
            {
                value = HttpContext.Current.Application[Key];
            }
            return value;
        }

        public static void SetObject(string Key, object Value, bool IsWebMethod)
        {
            if (IsWebMethod)
            {
                HttpContext.Current.Application[Key] = Value;
            }
            else
            {
                // When the call is not a web method and there is no session, the value is not
                // stored at all.
                if (HttpContext.Current.Session != null)
                {
                    HttpContext.Current.Session[Key] = Value;
                }
            }
        }

        public static void ClearStorage()
        {
            HttpContext.Current.Application["TraceInfo"] = null;
            HttpContext.Current.Application["Serial"] = null;
            HttpContext.Current.Application["CurrentMethod"] = null;
            HttpContext.Current.Application["CurrentPage"] = null;
            if (HttpContext.Current.Session != null)
            {
                HttpContext.Current.Session["TraceInfo"] = null;
                HttpContext.Current.Session["Serial"] = null;
                HttpContext.Current.Session["CurrentMethod"] = null;
                HttpContext.Current.Session["CurrentPage"] = null;
            }
        }
    }
}
