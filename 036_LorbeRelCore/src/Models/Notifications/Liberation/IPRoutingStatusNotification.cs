/*
 * Wraps a status string in an Event; the string is set at construction and is read-only
 * afterwards.
 */
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Core.Models.Notifications.Liberation
{
    public class IpRoutingStatusNotification : Event
    {
        public string Status { get; }

        public IpRoutingStatusNotification(string status)
        {
            Status = status;
        }
    }
}
