using System;

namespace App.PerformanceTrace.Utility
{
    public class Config
    {
        /// <summary>
        /// Checks whether tracing is enabled in the application settings.
        /// </summary>
        public static bool TracingEnabled
        {
            get
            {
                bool returnbool = false;
				object ConfigTracing = System.Configuration.ConfigurationManager.AppSettings["Tracing"];
				if (ConfigTracing != null)
				{
					// TryParse leaves false when the value is not "true" or "false",
					// case-insensitively.
					Boolean.TryParse(ConfigTracing.ToString(), out returnbool);
                }
				return returnbool;
            }
        }
    }
}
