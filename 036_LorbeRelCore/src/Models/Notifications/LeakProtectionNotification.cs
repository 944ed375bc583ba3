/*
 * A MediatR notification, not an Event, that carries one leak protection action string.
 */
using MediatR;

namespace LorbeRel.Core.Models.Notifications
{
    public sealed class LeakProtectionNotification : INotification
    {
        public LeakProtectionNotification(string action)
        {
            Action = action;
        }

        public string Action { get; }
    }
}
