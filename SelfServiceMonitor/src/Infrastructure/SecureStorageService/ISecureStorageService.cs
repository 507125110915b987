/*
 * String key-value storage with async get and set, and synchronous removal of one key or all keys.
 */
using System.Threading.Tasks;

namespace SelfServiceMonitor.Infrastructure.SecureStorageService
{
    public interface ISecureStorageService
    {
        Task<string> GetAsync(string key);
        bool Remove(string key);
        void RemoveAll();
        Task SetAsync(string key, string value);
    }
}
