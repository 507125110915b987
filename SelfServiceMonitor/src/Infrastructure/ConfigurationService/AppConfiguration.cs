/*
 * Loads the embedded appsettings.json resource once, at construction, into a JSON object and
 * serves colon-separated key paths from it as strings. If loading fails, the object stays null,
 * and every lookup then falls into its catch and returns an empty string.
 */
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Reflection;

namespace SelfServiceMonitor.Infrastructure.ConfigurationService
{
    public class AppConfiguration : IAppConfiguration
    {
        private JObject _secrets;
        private const string Namespace = "SelfServiceMonitor";
        private const string FileName = "appsettings.json";

        public AppConfiguration()
        {
            try
            {
                var assembly = typeof(AppConfiguration).GetTypeInfo().Assembly;
                // The resource name is the root namespace plus the file name, giving
                // SelfServiceMonitor.appsettings.json. A missing resource or invalid JSON is
                // swallowed below.
                var resourceName = $"{Namespace}.{FileName}";

                using var resourceStream = assembly.GetManifestResourceStream(resourceName);
                using var stream = new StreamReader(resourceStream);
                var text = stream.ReadToEnd();
                _secrets = JObject.Parse(text);
            }
            catch (Exception)
            {}
        }

        public string this[string name]
        {
            get
            {
                try
                {
                    // A path such as "Prod:BackendUrl" walks _secrets["Prod"]["BackendUrl"]. A
                    // missing segment yields null, or a step lands on a non-object value. Either
                    // way the next index or the final ToString throws, and the catch returns an
                    // empty string.
                    var keys = name.Split(':');
                    JToken secretValue = _secrets[keys[0]];
                    for (var i = 1; i < keys.Length; i++)
                    {
                        secretValue = secretValue[keys[i]];
                    }
                    return secretValue.ToString();
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }
    }
}
