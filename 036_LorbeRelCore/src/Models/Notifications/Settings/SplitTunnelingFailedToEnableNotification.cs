/*
 * Event reporting that split tunneling failed to enable; it carries the error and a label, both
 * set once in the constructor.
 */
using LorbeRel.Core.SplitTunneling;

namespace LorbeRel.Core.Models.Notifications.Settings
{
    public class SplitTunnelingFailedToEnableNotification : Event
    {
        public SplitTunnelingError Action { get; }
        public string Label { get; }

        public SplitTunnelingFailedToEnableNotification(SplitTunnelingError action, string label)
        {
            Action = action;
            Label = label;
        }
    }
}
