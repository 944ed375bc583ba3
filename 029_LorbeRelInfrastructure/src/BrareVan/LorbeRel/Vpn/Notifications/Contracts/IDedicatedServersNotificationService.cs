namespace BrareVan.LorbeRel.Vpn.Notifications.Contracts;

/// <summary>
/// Tells the user how a connection to their dedicated server went.
/// </summary>
public interface IDedicatedServersNotificationService
{
    void ShowActivatingServerNotification();

    void ShowCouldNotConnectNotification();

    void ShowTooManyConnectionsNotification();
}
