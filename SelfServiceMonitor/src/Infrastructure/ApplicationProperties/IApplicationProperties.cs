/*
 * Key-value application properties, read with a default value either directly or from JSON, and
 * written directly or as JSON. Writes, removal and logout are asynchronous.
 */
using System.Threading.Tasks;

namespace SelfServiceMonitor.Infrastructure.ApplicationProperties
{
    public interface IApplicationProperties
    {
        bool ContainsKey(string name);
        void AddProperty(string name, object value);
        Task RemoveProperty(string name);
        Task UserLogout();
        T GetProperty<T>(string name, T defaultValue = default(T));
        T GetPropertyFromJson<T>(string name, T defaultValue = default(T));
        Task SetProperty(string name, object value);
        Task SetPropertyAsJson(string name, object value);
    }
}
