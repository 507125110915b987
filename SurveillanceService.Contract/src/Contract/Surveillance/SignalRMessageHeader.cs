/*
 * Message header with required connection and correlation ids, a source, and an optional tenant
 * and user name, stamped with the current UTC time by either constructor.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace SurveillanceService.Contract.Surveillance;

public class SignalRMessageHeader
{
    [Required]
    public string ConnectionId { get; set; }

    public string? TenantId { get; set; }
    public string? Username { get; set; }
    public string Source { get; set; }

    [Required]
    public string CorrelationId { get; set; }

    public DateTimeOffset SentTimeUtc { get; set; }

    /// <summary>
    /// The JSON serializer calls this constructor, so the ids and source start empty rather than
    /// null, and the send time keeps the value read from the JSON if one is present, or else the
    /// moment the object was created.
    /// </summary>
    [JsonConstructor]
    public SignalRMessageHeader()
    {
        ConnectionId  = string.Empty;
        CorrelationId = string.Empty;
        Source        = string.Empty;
        SentTimeUtc   = DateTimeOffset.UtcNow;
    }

    public SignalRMessageHeader(string connectionId, string correlationId, string source)
    {
        ConnectionId  = connectionId;
        CorrelationId = correlationId;
        Source        = source;
        SentTimeUtc   = DateTimeOffset.UtcNow;
    }
}
