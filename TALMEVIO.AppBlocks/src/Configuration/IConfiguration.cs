/*
 * Declares typed configuration reads by string key: with a default, without one, or through an out
 * parameter.
 */
namespace TALMEVIO.AppBlocks.Configuration
{
    public interface IConfiguration
    {
        T Get<T>(string configKey, T defaultValue);
        T GetThrowExIfNotFound<T>(string configKey);
        bool Get<T>(string configKey, out T returnValue);
    }
}
