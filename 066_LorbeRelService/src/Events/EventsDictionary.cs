/*
 * Keeps event JSON in memory in two places: a per-type history capped at a fixed length, and a
 * separate unbounded list of unprocessed events. The class does no locking itself, and
 * EventsManager wraps every call in a single lock.
 */
using System.Collections.Generic;
using LorbeRel.Shared;

namespace LorbeRel.Service.Events
{
    public class EventsDictionary
    {
        private readonly uint _maxSameTypeEvents;
        /// <summary>
        /// Maps an event type to its JSON strings, oldest first.
        /// </summary>
        private readonly Dictionary<string, List<string>> _dictionary;
        private readonly List<string> _unprocessedEvents;

        public EventsDictionary(uint maxSameTypeEvents)
        {
            _dictionary = new Dictionary<string, List<string>>();
            _unprocessedEvents = new List<string>();
            _maxSameTypeEvents = maxSameTypeEvents;
        }

        /// <summary>
        /// A new type starts a one-item list without trimming, while an existing list is appended
        /// and then trimmed. For example, with a limit of 3, a fourth string gives four items and
        /// the oldest is dropped, leaving the latest three.
        /// </summary>
        public void Add(string eventType, string eventJson)
        {
            if (_dictionary.TryGetValue(eventType, out var value))
            {
                value.Add(eventJson);
                PopItemIfLimitReached(value);
            }
            else
            {
                var eventList = new List<string> { eventJson };
                _dictionary.Add(eventType, eventList);
            }
        }

        public void AddUnprocessedEvent(string eventJson)
        {
            _unprocessedEvents.Add(eventJson);
        }

        /// <summary>
        /// An unknown type gives an empty list rather than null.
        /// </summary>
        public string[] GetEvents(string eventType)
        {
            if (!_dictionary.TryGetValue(eventType, out var value))
            {
                value = new List<string>();
            }

            return value.SafeToArray();
        }

        public void ClearUnprocessedEvents()
        {
            _unprocessedEvents.Clear();
        }

        /// <summary>
        /// ToArray returns a snapshot, so the caller can iterate it while new events are added.
        /// </summary>
        public string[] GetUnprocessedEvents()
        {
            return _unprocessedEvents.ToArray();
        }

        /// <summary>
        /// Removing one item from the front is enough because Add grows a list by at most one each
        /// call.
        /// </summary>
        private void PopItemIfLimitReached(List<string> valueList)
        {
            if (valueList.Count > _maxSameTypeEvents)
            {
                valueList.RemoveAt(0);
            }
        }
    }
}
