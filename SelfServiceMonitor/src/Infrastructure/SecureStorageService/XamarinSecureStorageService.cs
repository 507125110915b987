/*
 * ISecureStorageService backed by Xamarin.Essentials SecureStorage, which keeps values in the
 * platform's protected key store. Each method forwards straight to the matching static call, and
 * GetAsync yields null for a key that was never set.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace SelfServiceMonitor.Infrastructure.SecureStorageService
{
    public class XamarinSecureStorageService : ISecureStorageService
    {
        public async Task<string?> GetAsync(string key)
        {
            return await SecureStorage.GetAsync(key);
        }

        public bool Remove(string key)
        {
            return SecureStorage.Remove(key);
        }

        public void RemoveAll()
        {
            SecureStorage.RemoveAll();
        }

        public async Task SetAsync(string key, string value)
        {
            await SecureStorage.SetAsync(key, value);
        }
    }
} 
