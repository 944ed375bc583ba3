/*
 * Carries the event type name used to request stored events.
 */
namespace LorbeRel.Infrastructure.EventSourcing.Models;

public struct EventsRequest
{
    public string EventType { readonly get; set; }

    public EventsRequest(string eventType)
    {
        EventType = eventType;
    }
}
