/*
 * In-memory ISecureStorageService that keeps values in a dictionary and completes each call
 * synchronously. Nothing persists beyond this instance.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SelfServiceMonitor.Infrastructure.SecureStorageService
{
    public class MockXamarinSecureStorageService : ISecureStorageService
    {
        private Dictionary<string, string> _storage { get; set; } = new Dictionary<string, string>();

        public Task<string> GetAsync(string key)
        {
            // A missing key leaves result null, and that null is returned instead of an exception
            // being thrown.
            _storage.TryGetValue(key, out var result);
                     
            return Task.FromResult(result);
        }

        public bool Remove(string key)
        {
            // Returns false when the key was not present.
            return _storage.Remove(key);
        }

        public void RemoveAll()
        {
            _storage = new Dictionary<string, string>();
        }

        public async Task SetAsync(string key, string value)
        {
            _storage[key] = value;

            await Task.CompletedTask;
        }
    }
}
