using MediatR;
using LorbeRel.Core.Interfaces.Updates.Models;

namespace LorbeRel.Core.Models.Notifications.Popups
{
    /// <summary>
    /// A MediatR notification, not an Event, that carries the update notification source given at
    /// construction and read-only afterwards.
    /// </summary>
    public sealed class UpdateNowNotification : INotification
    {
        public UpdateNotificationSource UpdateSource { get; }

        public UpdateNowNotification(UpdateNotificationSource updateSource)
        {
            UpdateSource = updateSource;
        }
    }
}
