/*
 * Serializes events to JSON and hands them to the shared EventsManager's unprocessed-event list.
 * EventsManager's GetUnprocessedEvents and ClearUnprocessedEvents later read and empty that list.
 * Both save paths use the same settings object, so every stored string has the same shape.
 */
using System.Threading.Tasks;
using Newtonsoft.Json;
using LorbeRel.Core;
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Service.Events
{
    internal class EventStore : IEventStore
    {
        private readonly EventsManager _eventsManager;
        private readonly JsonSerializerSettings _serializerSettings;

        public EventStore(EventsManager eventsManager)
        {
            _eventsManager = eventsManager;
            // TypeNameHandling.All writes a $type entry for each object, so JSON saved through the
            // base Event constraint can be deserialized back to its concrete class.
            _serializerSettings = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.All,
                ContractResolver = new Core.JsonContractResolver.PrivateSetterContractResolver()
            };
        }

        /// <summary>
        /// Stores the JSON synchronously under the manager's lock and returns an already completed
        /// task, so awaiting it adds no delay.
        /// </summary>
        public Task Save<T>(T @event) where T : Event
        {
            var eventJson = JsonConvert.SerializeObject(@event, _serializerSettings);

            _eventsManager.SaveUnprocessedEvent(eventJson);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Takes the same path as Save, so notifications and Event objects end up in one
        /// unprocessed list in arrival order.
        /// </summary>
        public Task SaveMediatorEvent<T>(T @event) where T : Core.Interfaces.Messaging.IEvent
        {
            var eventJson = JsonConvert.SerializeObject(@event, _serializerSettings);

            _eventsManager.SaveUnprocessedEvent(eventJson);

            return Task.CompletedTask;
        }
    }
}
