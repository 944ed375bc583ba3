/*
 * Chooses which failure notification to show after a failed connection attempt to a dedicated
 * server, based on an HTTP result, a server status, or nothing at all. Each overload hands the
 * choice to the injected notification service, which is the only state the class holds.
 */
using Liberation.OS;
using LorbeRel.Infrastructure.Servers.Api.DedicatedServers.Responses;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;
using BrareVan.LorbeRel.Vpn.Notifications.Contracts;
using ServerStatus = BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers.ServerStatus;

namespace LorbeRel.Infrastructure.DedicatedServers;

/// <summary>
/// Helper class for selecting proper notification for failed connection attempt to dedicated server.
/// </summary>
public class ConnectionNotificationsHelper : IConnectionNotificationsHelper
{
    private readonly IDedicatedServersNotificationService _notificationService;

    /// <summary>
    /// An error response carrying this code gets the too-many-connections notification instead of
    /// the generic one.
    /// </summary>
    private const int TooManySessionsErrorCode = 910005;

    /// <summary>
    /// Initializes a new instance of the <see cref="ConnectionNotificationsHelper"/> class.
    /// </summary>
    /// <param name="notificationService">Notification provider</param>
    public ConnectionNotificationsHelper(
        IDedicatedServersNotificationService notificationService)
    {
        _notificationService = notificationService;
    }

    /// <inheritdoc />
    public void ShowNotificationForCouldNotConnect(HttpRequestResult<GetDedicatedServerInfoResponse> serverInfoResponse)
    {
        // If ErrorResponse is null, the null-conditional yields null, which never equals the
        // constant, so the generic notification is shown.
        if (serverInfoResponse.ErrorResponse?.Code == TooManySessionsErrorCode)
        {
            _notificationService.ShowTooManyConnectionsNotification();
            return;
        }

        _notificationService.ShowCouldNotConnectNotification();
    }

    /// <inheritdoc />
    public void ShowNotificationForCouldNotConnect(ServerStatus serverStatus)
    {
        // OrderApproved and WaitingForMaintenance show the activating notification, and
        // Maintenance shows nothing. Every other status falls through to the generic
        // could-not-connect notification.
        switch (serverStatus)
        {
            case ServerStatus.OrderApproved:
            case ServerStatus.WaitingForMaintenance:
                _notificationService.ShowActivatingServerNotification();
                return;
            case ServerStatus.Maintenance:
                return;
        }

        _notificationService.ShowCouldNotConnectNotification();
    }

    /// <inheritdoc />
    public void ShowNotificationForCouldNotConnect()
    {
        _notificationService.ShowCouldNotConnectNotification();
    }
}
