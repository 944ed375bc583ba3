using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UiStates
{
    /// <summary>
    /// Published through MediatR as a notification whenever the snooze state changes.
    /// </summary>
    public sealed class SnoozeStateChanged : IEvent, INotification
    {
        public SnoozeStateChanged(bool snoozed, bool retry)
        {
            Snoozed = snoozed;
            Retry = retry;
        }

        /// <summary>
        /// Both flags stay settable after construction.
        /// </summary>
        public bool Retry { get; set; }

        public bool Snoozed { get; set; }

        /// <summary>
        /// The snooze change was aborted; an unsnooze then does not resume auto-connect.
        /// </summary>
        public bool IsAborted { get; set; }
    }
}
