/*
 * Gives thread-safe access to one EventsDictionary: every read and write takes the same instance
 * lock, so EventStore's saves and any readers never touch the collections at the same time. Each
 * event type keeps only its three most recent entries.
 */
using System.Threading.Tasks;

namespace LorbeRel.Service.Events
{
    public class EventsManager
    {
        private readonly EventsDictionary _eventsDictionary;
        private readonly object _instanceLock = new object();
        /// <summary>
        /// Per-type history length. With 3, a fourth event of the same type pushes out the oldest.
        /// </summary>
        private const int _eventstoreCount = 3;

        public EventsManager()
        {
            _eventsDictionary = new EventsDictionary(_eventstoreCount);
        }

        public void SaveEvent(string eventJson, string eventType)
        {
            lock (_instanceLock)
            {
                _eventsDictionary.Add(eventType, eventJson);
            }
        }

        public void SaveUnprocessedEvent(string eventJson)
        {
            lock (_instanceLock)
            {
                _eventsDictionary.AddUnprocessedEvent(eventJson);
            }
        }

        public Task<string[]> GetEvents(string eventType)
        {
            lock (_instanceLock)
            {
                // The array is built inside the lock and wrapped in a completed task, so nothing
                // runs asynchronously.
                return Task.FromResult(_eventsDictionary.GetEvents(eventType));
            }
        }

        public string[] GetUnprocessedEvents()
        {
            lock (_instanceLock)
            {
                // The copy is made under the lock, so the returned array is unaffected by later
                // saves or clears.
                return _eventsDictionary.GetUnprocessedEvents();
            }
        }

        public void ClearUnprocessedEvents()
        {
            lock (_instanceLock)
            {
                _eventsDictionary.ClearUnprocessedEvents();
            }
        }
    }
}
