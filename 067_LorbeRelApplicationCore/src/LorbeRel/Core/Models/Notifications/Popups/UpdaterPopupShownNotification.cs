using LorbeRel.Core.Interfaces.Updates.Models;

namespace LorbeRel.Core.Models.Notifications.Popups;

/// <summary>
/// Messaging-bus event of the update popup; Source tells which update notification opened it, when
/// the caller knows.
/// </summary>
public sealed class UpdaterPopupShownNotification : Event
{
    public UpdaterPopupShownNotification()
    {
    }

    public UpdaterPopupShownNotification(UpdateNotificationSource source)
    {
        Source = source;
    }

    public UpdateNotificationSource? Source { get; }
}
