using MediatR;
using LorbeRel.Core.Interfaces.Updates.Models;
using System;

namespace LorbeRel.Core.Models.Notifications.Popups
{
    /// <summary>
    /// Obsolete MediatR notification carrying the update notification source. It implements only
    /// INotification and does not derive from Event, so it goes through MediatR publishing rather
    /// than the Event hierarchy.
    /// </summary>
    [Obsolete("Remove when updater service is fully operational and we no longer need sandbox fallback \\o/")]
    public sealed class UpdaterPopupInstallNotification : INotification
    {
        public UpdateNotificationSource Source { get; }
        public UpdaterPopupInstallNotification(UpdateNotificationSource source)
        {
            Source = source;
        }
    }
}
