/*
 * Contract for fetching the backend configuration, implemented over HTTP by Configuration.
 */
using System.Threading.Tasks;

namespace SelfServiceMonitorBackend.Client.ConfigurationApi
{
    public interface IConfiguration
    {
        Task<SelfServiceMonitorBackend.Contracts.Configuration> GetConfiguration();
    }
}
