/*
 * Declares conversion of events to and from JSON, either plain or wrapped in a type envelope, plus
 * a check on whether a string is a notification event.
 */
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Infrastructure.EventSourcing.Validation
{
    public interface IEventSerializer
    {
        string Serialize<T>(T theEvent) where T : Event;

        /// <summary>
        /// Unlike Serialize, T has no Event constraint here, so any type can be wrapped.
        /// </summary>
        string SerializeWithTypeEnvelope<T>(T theEvent);

        Event DeserializeEvent(string jsonOfEvent);

        T DeserializeWithEnvelope<T>(string jsonOfEvent);

        bool IsNotificationEvent(string item);
    }
}
