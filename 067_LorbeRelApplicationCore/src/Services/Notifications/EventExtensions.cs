/*
 * Helpers on Event: a checked downcast that reports an error before throwing, and two elapsed-time
 * calculations in milliseconds that treat timestamps as local time and compare them in UTC.
 */
using System;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.Services.Notifications
{
    internal static class EventExtensions
    {
        public static T ValidatedCast<T>(this Event arg, Action<string, string> onError) where T : Event
        {
            if (arg is T castedEvent)
            {
                return castedEvent;
            }
            
            // The callback runs before the throw, so it sees every failed cast with the expected
            // type name and the label "ArgumentException".
            onError("arg is not on the right type $" + typeof(T).Name, "ArgumentException");
            throw new ArgumentException("ArgumentException: arg is not on the right type $" + typeof(T).Name);
        }
        
        /// <summary> Timestamp is assumed to be in local time </summary>
        public static int DurationInMilliseconds(this Event @event)
        {
            if (@event == null)
            {
                // -1 marks a missing event; a real result can also be negative if the timestamp
                // lies in the future.
                return -1;
            }
            // ToUniversalTime converts the timestamp to UTC before subtracting; for example, an
            // event stamped 2 seconds ago gives about 2000.
            return (DateTime.UtcNow - @event.Timestamp.ToUniversalTime()).TotalMilisecondsRounded();
        }

        /// <summary> Timestamps are assumed to be in local time </summary>
        public static int DurationToEventInMilliseconds(this Event @event, Event beforeEvent)
        {
            if (@event == null || beforeEvent == null)
            {
                return -1;
            }
            return (@event.Timestamp.ToUniversalTime() - beforeEvent.Timestamp.ToUniversalTime()).TotalMilisecondsRounded();
        }
    }
}
