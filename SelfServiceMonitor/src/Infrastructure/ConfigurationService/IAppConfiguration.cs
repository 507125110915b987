/*
 * Read-only configuration lookup that returns a string for each key.
 */
namespace SelfServiceMonitor.Infrastructure.ConfigurationService
{
    public interface IAppConfiguration
    {
        string this[string index] { get; }

    }
}
