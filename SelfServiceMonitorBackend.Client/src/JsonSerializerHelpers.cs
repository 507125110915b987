/*
 * Shared System.Text.Json options for the client's deserialization: camel-case property names,
 * with enums handled as strings.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

// ReSharper disable once CheckNamespace
namespace SelfServiceMonitorBackend.Client;

public static class JsonSerializerHelpers
{
    public static readonly JsonSerializerOptions Options = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        Converters =
        {
            new JsonStringEnumConverter()
        }
    };
}
