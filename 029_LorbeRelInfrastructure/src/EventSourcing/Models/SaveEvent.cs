/*
 * Pairs event JSON with its type name; JSON deserialization binds through the primary constructor.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Infrastructure.EventSourcing.Models;

[method: JsonConstructor]
public struct SaveEvent(string eventJson, string eventType)
{
    public string EventJson { readonly get; set; } = eventJson;

    public string EventType { readonly get; set; } = eventType;
}
