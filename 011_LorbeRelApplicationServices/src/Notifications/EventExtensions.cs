/*
 * Extension helpers on Event: a checked downcast that reports a wrong type through a callback
 * before throwing, and millisecond durations measured from event timestamps, where -1 means an
 * event was missing.
 */
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Shared;

namespace LorbeRel.Application.Services.Notifications
{
    public static class EventExtensions
    {
        /// <summary>
        /// onError receives the message and the exception type name before ArgumentException is
        /// thrown; a null arg also fails the type test.
        /// </summary>
        public static T ValidatedCast<T>(this Event arg, Action<string, string> onError) where T : Event
        {
            if (arg is T @event)
                return @event;

            var exception = new ArgumentException($"ArgumentException: arg is not on the right type ${typeof(T).Name}");
            onError($"arg is not on the right type ${typeof(T).Name}", "ArgumentException");
            throw exception;
        }

        public static int DurationInMilliseconds(this Event? @event) => @event is null ? -1 : (DateTime.UtcNow - @event.Timestamp).TotalMilisecondsRounded();

        public static int DurationToEventInMilliseconds(this Event? @event, Event? beforeEvent)
        {
            if (@event is null || beforeEvent is null)
            {
                return -1;
            }

            return (@event.Timestamp - beforeEvent.Timestamp).TotalMilisecondsRounded();
        }
    }
}
