/*
 * Shows and removes connection-state notifications for reconnect retries, a lost VPN connection
 * and no internet; the toast and removal calls are async.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.UiStates;

public interface IConnectionInAppNotifications
{
    void ShowRetryReconnectInAppNotification(bool fromNoNet);

    Task ShowVPNConnectionLostToastNotification();

    void ShowNoInternetInAppNotification();

    Task RemoveActiveReconnectNotification();
}
