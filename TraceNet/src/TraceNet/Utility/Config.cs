/*
 * Reads the Tracing app setting as a boolean; a missing or unparsable value gives false.
 */
using System.Configuration;

namespace TraceNet.Utility
{
    public class Config
    {
        public static bool TracingEnabled
        {
            get
            {
                bool _tracingEnabled = false;
                object configValue = ConfigurationManager.AppSettings["Tracing"];
                if (configValue != null)
                {
                    // TryParse accepts true or false in any letter case and leaves false when
                    // parsing fails.
                    bool.TryParse(configValue.ToString(), out _tracingEnabled);
                }
                
                return _tracingEnabled;
            }
        }
    }
}
