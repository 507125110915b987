using SelfServiceMonitorBackend.Contracts.ConfigurationApi;

namespace SelfServiceMonitorBackend.Client.ConfigurationApi;

public interface IConfigurationApiClient
{
    /// <summary>
    /// [Obsolete - for internal use only, creates issues on control room app]
    /// </summary>
    [Obsolete("Fetching configuration without providing store number is out of support and might give incomplete results. Use overload that accepts store number as parameter instead.")]
    Task<Configuration> GetConfiguration();

    /// <summary>
    /// Preferred overload; the configuration is scoped to the given store.
    /// </summary>
    Task<Configuration> GetConfiguration(int storeNumber);
}
