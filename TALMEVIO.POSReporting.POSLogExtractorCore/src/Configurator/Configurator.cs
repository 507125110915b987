/*
 * Reads application settings from the standard .NET configuration file through
 * ConfigurationManager.AppSettings.
 */
using System.Configuration;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Configurator
{
    public class Configurator : IConfigure
    {
        public string GetValue(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        public bool HasValue(string key)
        {
            // A key that is present with an empty value counts as having a value. Only an absent
            // key gives false.
            return ConfigurationManager.AppSettings.Get(key) != null;
        }
    }
}
