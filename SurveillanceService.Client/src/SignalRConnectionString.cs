/*
 * Parses a semicolon-separated key=value connection string and exposes its endpoint and access
 * key. Parse throws when either property is missing; TryParse turns any exception into a false
 * result.
 */
namespace SurveillanceService.Client;

public class SignalRConnectionString
{
    private const string EndpointProperty = "endpoint";
    private const string AccessKeyProperty = "accesskey";
    private static readonly char[] PropertySeparator = { ';' };
    private static readonly char[] KeyValueSeparator = { '=' };

    public string ConnectionString { get; }
    public string Endpoint { get; }
    public string AccessKey { get; }

    private SignalRConnectionString(string connectionString, string endpoint, string accessKey)
    {
        ConnectionString = connectionString;
        Endpoint = endpoint;
        AccessKey = accessKey;
    }

    public static SignalRConnectionString Parse(string connectionString)
    {
        var properties = connectionString.Split(PropertySeparator, StringSplitOptions.RemoveEmptyEntries);

        // A string with fewer than two non-empty segments can never hold both required properties,
        // so it goes straight to the error.
        if (properties.Length > 1)
        {
            var parsedProperties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            foreach (var property in properties)
            {
                // Splitting at the first '=' keeps values that contain '=' intact, e.g.
                // "AccessKey=ab==" gives key "AccessKey" and value "ab==". Segments with no '='
                // are skipped.
                var keyValue = property.Split(KeyValueSeparator, 2);

                if (keyValue.Length == 2)
                {
                    var key = keyValue[0].Trim();

                    // Keys are compared case-insensitively, so "Endpoint" and "endpoint" count as
                    // duplicates.
                    if (parsedProperties.ContainsKey(key))
                    {
                        throw new InvalidOperationException($"Duplicate properties found in connection string: {key}.");
                    }

                    parsedProperties.Add(key, keyValue[1].Trim());
                }
            }

            if (parsedProperties.ContainsKey(EndpointProperty) && parsedProperties.ContainsKey(AccessKeyProperty))
            {
                return new SignalRConnectionString(
                    connectionString,
                    parsedProperties[EndpointProperty].TrimEnd('/'),
                    parsedProperties[AccessKeyProperty]);
            }
        }

        throw new InvalidOperationException("Connection string missing required properties endpoint and accesskey.");
    }

    /// <summary>
    /// This also catches the exception thrown for a null string, since Split is called on it.
    /// </summary>
    public static bool TryParse(string connectionString, out SignalRConnectionString? parsedConnectionString)
    {
        try
        {
            parsedConnectionString = Parse(connectionString);
            return true;
        }
        catch (Exception)
        {
            parsedConnectionString = null;
            return false;
        }
    }
}
