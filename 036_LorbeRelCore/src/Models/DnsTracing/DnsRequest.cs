/*
 * Immutable DNS tracing record whose getter-only properties are serialized under fixed JSON names.
 */
namespace LorbeRel.Core.Models.DnsTracing;

using System.Text.Json.Serialization;

public class DnsRequest
{
    [JsonPropertyName("EventName")]
    public string EventName { get; }

    [JsonPropertyName("DnsProcessName")]
    public string DnsProcessName { get; }

    /// <summary>
    /// Parameters arrive as process name then event name.
    /// </summary>
    public DnsRequest(string dnsProcessName, string eventName)
    {
        DnsProcessName = dnsProcessName;
        EventName = eventName;
    }
}
