/*
 * Keyed storage for trace state, backed by the current HttpContext's session and application
 * state. Reads prefer the session and fall back to application state. Writes go to application
 * state for web methods and to the session otherwise. ClearStorage nulls the four tracer keys in
 * both stores.
 */
namespace App.Interceptor.Utility
{
    /// <summary>
    /// Model to hold the list of trace entries.
    /// </summary>
    public class Storage
    {
        public static object GetObject(string Key)
        {
            object o = null;

            if (System.Web.HttpContext.Current.Session != null)
            {
                o = System.Web.HttpContext.Current.Session[Key];
            }

            // A missing session or a null session value falls through to application state, so an
            // application-wide value shows up for any session without its own.
            if (o == null)
            {
                o = System.Web.HttpContext.Current.Application[Key];
            }

            return o;
        }

        public static void SetObject(string Key, object Value, bool IsWebMethod)
        {
            if (IsWebMethod)
            {
                System.Web.HttpContext.Current.Application[Key] = Value;
            }
            else
            {
                // With no session, the value is silently dropped.
                if (System.Web.HttpContext.Current.Session != null)
                {
                    System.Web.HttpContext.Current.Session[Key] = Value;
                }
            }
        }

        public static void ClearStorage()
        {
            System.Web.HttpContext.Current.Application["TraceInfo"] = null;
            System.Web.HttpContext.Current.Application["Serial"] = null;
            System.Web.HttpContext.Current.Application["CurrentMethod"] = null;
            System.Web.HttpContext.Current.Application["CurrentPage"] = null;


            if (System.Web.HttpContext.Current.Session != null)
            {
                System.Web.HttpContext.Current.Session["TraceInfo"] = null;
                System.Web.HttpContext.Current.Session["Serial"] = null;
                System.Web.HttpContext.Current.Session["CurrentMethod"] = null;
                System.Web.HttpContext.Current.Session["CurrentPage"] = null;
            }
        }
    }
}
