/*
 * Carries one event's JSON text to be stored as unprocessed.
 */
namespace LorbeRel.Infrastructure.EventSourcing.Models;

public struct SaveUnprocessedEvents
{
    public string EventJson { readonly get; set; }

    public SaveUnprocessedEvents(string eventJson)
    {
        EventJson = eventJson;
    }
}
