/*
 * Wraps the array of unprocessed event strings returned to a caller.
 */
namespace LorbeRel.Infrastructure.EventSourcing.Models;

public struct UnprocessedEventsResponse
{
    public string[] Events { readonly get; set; }

    public UnprocessedEventsResponse(string[] events)
    {
        Events = events;
    }
}
