/*
 * Reads and writes named values in the Xamarin.Forms Application.Current.Properties dictionary, so
 * Application.Current must exist. ContainsKey, AddProperty and the getters work on memory only;
 * RemoveProperty, UserLogout and both setters also save the dictionary.
 */
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace SelfServiceMonitor.Infrastructure.ApplicationProperties
{
    public class ApplicationProperties : IApplicationProperties
    {
        public bool ContainsKey(string name)
        {
            return Application.Current.Properties.ContainsKey(name);
        }

        public void AddProperty(string name, object value)
        {
            // Throws if the key already exists, and does not save.
            Application.Current.Properties.Add(name, value);
        }

        public async Task RemoveProperty(string name)
        {
            Application.Current.Properties.Remove(name);
            await Application.Current.SavePropertiesAsync();
        }

        public async Task UserLogout()
        {
            // Of the ApplicationPropertyKeys, SelectedStore, the live-sale view type, front
            // camera, environment, login type, tenant and user details survive this logout.
            Application.Current.Properties.Remove(ApplicationPropertyKeys.UnfinishedCartId);
            Application.Current.Properties.Remove(ApplicationPropertyKeys.RefundDataModel);
            Application.Current.Properties.Remove(ApplicationPropertyKeys.SelectedViewTypeMonitorView);
            Application.Current.Properties.Remove(ApplicationPropertyKeys.SelectedHorizontalView);
            Application.Current.Properties.Remove(ApplicationPropertyKeys.SelectedViewTypeSearchView);
            Application.Current.Properties.Remove(ApplicationPropertyKeys.UnfinishedPaymentInformation);
            await Application.Current.SavePropertiesAsync();
        }

        public T GetProperty<T>(string name, T defaultValue = default)
        {
            if (Application.Current.Properties.TryGetValue(name, out var obj))
            {
                // SetProperty saves enums as text, so for an enum default the stored text is
                // parsed back; stored "X" becomes the member named X. An enum's default(T) is
                // still an Enum, so this works without passing a default. Other types are cast
                // directly and throw if the stored type differs.
                if (defaultValue is System.Enum)
                {
                    if (obj is string enumString)
                    {
                        return (T) System.Enum.Parse(typeof(T), enumString);
                    }
                }
                return (T) obj;
            }
            return defaultValue;
        }

        public T GetPropertyFromJson<T>(string name, T defaultValue = default)
        {
            if (Application.Current.Properties.TryGetValue(name, out var obj))
            {
                // The stored value is turned into text first, so it should be JSON written by
                // SetPropertyAsJson.
                return JsonConvert.DeserializeObject<T>(obj.ToString());
            }
            return defaultValue;
        }

        public async Task SetProperty(string name, object value)
        {
            // Primitive types (int, bool, double and the like) are stored as they are; everything
            // else, including strings, enums and DateTime, is stored as its ToString text. A null
            // value throws here.
            var isPrimitive = value.GetType().IsPrimitive;
            Application.Current.Properties[name] = isPrimitive ? value : value.ToString();
            await Application.Current.SavePropertiesAsync();
        }

        public async Task SetPropertyAsJson(string name, object value)
        {
            var json = JsonConvert.SerializeObject(value);
            Application.Current.Properties[name] = json;
            await Application.Current.SavePropertiesAsync();
        }
    }
}
