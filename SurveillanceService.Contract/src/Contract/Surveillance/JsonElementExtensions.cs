/*
 * Converts any object to a JsonElement and back, or parses a JSON string into a typed object, and
 * every one of these calls goes through the shared default options.
 */
using System.Text.Json;

namespace SurveillanceService.Contract.Surveillance;

public static class JsonElementExtensions
{
    private static readonly JsonSerializerOptions Options = JsonSerialization.DefaultOptions;

    public static JsonElement ToJsonElement(this object value) => JsonSerializer.SerializeToElement(value, Options);

    public static T? ToObject<T>(this JsonElement jsonElement) => JsonSerializer.Deserialize<T>(jsonElement, Options);

    /// <summary>
    /// A JSON null literal yields default for T, while malformed text makes the serializer throw.
    /// </summary>
    public static T? ToClass<T>(this string objectInString) => JsonSerializer.Deserialize<T>(objectInString, Options);
}
