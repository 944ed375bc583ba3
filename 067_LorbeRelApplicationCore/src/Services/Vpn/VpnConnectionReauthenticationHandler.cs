/*
 * Handles only authentication-related VPN failures: a manager error of type AuthenticationError,
 * or a reconnect-on-error of type AuthenticationIssue. For those it raises a token validation
 * event, disconnects the VPN and then asks UserDataSynchronizer to authenticate again. Every other
 * error type returns at once.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Services.UserSession;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Messages.Connection;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Application.Core.Services.Vpn;

public class VpnConnectionReauthenticationHandler : IEventHandler<VpnManagerErrorOccurred>, IEventHandler<VpnReconnectOnErrorOccurred>
{
    private readonly IMessagingBus _messagingBus;
    private readonly UserDataSynchronizer _userDataSynchronizer;
    private readonly IVpnConnectionService _vpnConnectionService;

    public VpnConnectionReauthenticationHandler(
        IMessagingBus messagingBus,
        UserDataSynchronizer userDataSynchronizer,
        IVpnConnectionService vpnConnectionService)
    {
        _messagingBus = messagingBus;
        _userDataSynchronizer = userDataSynchronizer;
        _vpnConnectionService = vpnConnectionService;
    }

    /// <summary>
    /// The validation event is raised without being awaited. Authentication is retried only after
    /// the disconnect has completed.
    /// </summary>
    private async Task DisconnectAndTryAuthenticate()
    {
        _messagingBus.RaiseEvent(new ValidateUserAuthenticationTokenMessagingBusEvent());
        await _vpnConnectionService.Disconnect();
        await _userDataSynchronizer.TryAuthenticate(true);
    }

    public async Task Handle(VpnManagerErrorOccurred notification, CancellationToken cancellationToken)
    {
        if (notification.Error is not VpnErrorType.AuthenticationError)
        {
            return;
        }

        await DisconnectAndTryAuthenticate();
    }

    public async Task Handle(VpnReconnectOnErrorOccurred notification, CancellationToken cancellationToken)
    {
        if (notification.VpnReconnectErrorType is not VpnReconnectErrorType.AuthenticationIssue)
        {
            return;
        }

        await DisconnectAndTryAuthenticate();
    }
}
