namespace LorbeRel.Core.Interfaces.NotificationCenter;

public interface IDesktopNotificationHelper
{
    /// <summary>
    /// Callers check this before showing a toast.
    /// </summary>
    bool CanShowToastNotification { get; }
}
