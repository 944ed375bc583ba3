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
    }
}
