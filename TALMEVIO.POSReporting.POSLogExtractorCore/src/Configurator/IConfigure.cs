namespace TALMEVIO.POSReporting.POSLogExtractorCore.Configurator
{
    /// <summary>
    /// Provides access to the basic configuration object.
    /// </summary>
    public interface IConfigure
    {
        /// <summary>
        /// Gets configuration value.
        /// </summary>
        /// <param name="key">Unique configuration key.</param>
        /// <returns>Configuration string value.</returns>
        string GetValue(string key);

        /// <summary>
        /// Checks whether configuration contains value associated with given key.
        /// </summary>
        /// <param name="key">Unique configuration key.</param>
        /// <returns>true if there is a corresponding value; otherwise, false.</returns>
        bool HasValue(string key);
    }
}
