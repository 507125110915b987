/*
 * Returns new serializer options on every access, using camelCase property names and writing enums
 * as strings.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace SurveillanceService.Client;

public static class JsonSerialization
{
    public static JsonSerializerOptions DefaultOptions => new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        Converters =
        {
            new JsonStringEnumConverter()
        }
    };
}
