/*
 * Builds the shared serializer options once, in the static constructor: camelCase property names,
 * case-insensitive name matching on read, and enums written as their names.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace SurveillanceService.Contract.Surveillance;

public static class JsonSerialization
{
    public static readonly JsonSerializerOptions DefaultOptions;

    static JsonSerialization()
    {
        DefaultOptions = new JsonSerializerOptions { PropertyNamingPolicy = JsonNamingPolicy.CamelCase, PropertyNameCaseInsensitive = true };

        DefaultOptions.Converters.Add(new JsonStringEnumConverter());
    }
}
