/*
 * Saves and reads JSON event strings: typed events are fetched by their type, while unprocessed
 * ones are kept apart and can be cleared.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Events;

public interface IEventManagerClient
{
    Task SaveEvent(string eventJson, string eventType);

    Task SaveUnprocessedEvent(string eventJson);

    Task ClearUnprocessedEvents();

    Task<string[]> GetEvents(string eventType);

    Task<string[]> GetUnprocessedEvents();
}
