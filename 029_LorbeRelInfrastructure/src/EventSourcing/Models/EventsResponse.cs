/*
 * Wraps the array of event strings answering an events request.
 */
namespace LorbeRel.Infrastructure.EventSourcing.Models;

public struct EventsResponse
{
    public string[] Events { readonly get; set; }

    public EventsResponse(string[] events)
    {
        Events = events;
    }
}
