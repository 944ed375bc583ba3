namespace LorbeRel.Core.Interfaces.NotificationCenter;

public interface IDesktopNotificationHelper
{
    /// <summary>
    /// Callers check this before showing a toast.
    /// </summary>
    bool CanShowToastNotification { get; }

    /// <summary>
    /// Registers the protocol that toast actions launch the app with.
    /// </summary>
    void RegisterProtocol(string protocol);
}
