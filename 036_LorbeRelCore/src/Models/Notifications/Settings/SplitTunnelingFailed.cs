/*
 * Sealed IEvent pairing a SplitTunnelingError, exposed as Action, with a free-text Label; both are
 * fixed when the event is constructed.
 */
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.SplitTunneling;

namespace LorbeRel.Core.Models.Notifications.Settings
{
    public sealed class SplitTunnelingFailed : IEvent
    {
        public SplitTunnelingError Action { get; }

        public string Label { get; }

        public SplitTunnelingFailed(SplitTunnelingError action, string label)
        {
            Action = action;
            Label = label;
        }
    }
}
