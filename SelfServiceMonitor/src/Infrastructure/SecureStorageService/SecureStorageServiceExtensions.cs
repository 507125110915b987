/*
 * Synchronous wrappers that block on the async secure-storage calls through
 * GetAwaiter().GetResult(). An exception surfaces directly rather than wrapped in an
 * AggregateException.
 */
namespace SelfServiceMonitor.Infrastructure.SecureStorageService
{
    public static class SecureStorageServiceExtensions
    {
        public static string Get(this ISecureStorageService storage, string key)
        {
            return storage.GetAsync(key).GetAwaiter().GetResult();
        }

        public static void Set(this ISecureStorageService storage, string key, string value)
        {
            storage.SetAsync(key, value).GetAwaiter().GetResult();
        }
    }
} 
