/*
 * Tracks the app's view of the VPN connection state and starts connections. Connect first settles
 * on a server: a direct exit-node server as is, another direct server with an analytics event, or
 * one chosen by the server picker while the status shows FindingServer. It then builds settings
 * for that server, sets the status to Connecting and hands off to the connection service. Later
 * states from the service arrive through Handle. Every status change, local or external, passes
 * through ChangeStatus, which keeps the last known server until a status names one and publishes
 * VpnConnectionStatusChanged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using FendaTo.BridaLia.Enums;
using MediatR;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Messages.Connection;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.EventFacade.Infrastructure;
using LorbeRel.Infrastructure.ServerPicker;
using LorbeRel.Logging;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.Services.Vpn;

/// <summary>
/// Status is the one piece of shared state; only ChangeStatus writes it after construction, and the
/// IsActive queries read it.
/// </summary>
public class VpnConnection : IVpnConnection, IEventHandler<VpnConnectionServiceStatusChanged>
{
    private readonly IVpnConnectionService _connectionManager;
    private readonly IEventFacade _eventFacade;
    private readonly IServerPicker _serverPicker;
    private readonly IVpnConnectionSettingsProvider _vpnConnectionSettingsProvider;
    private readonly IMessagingBus _messagingBus;

    /// <summary>
    /// Starts from a Disconnected status with an empty server description and Guid.Empty as
    /// connection id, then stores the messaging bus used for connection-attempt analytics.
    /// </summary>
    public VpnConnection(
        IVpnConnectionService connectionManager,
        IEventFacade eventFacade,
        IVpnConnectionSettingsProvider vpnConnectionSettingsProvider,
        IServerPicker serverPicker,
        IMessagingBus messagingBus)
        : this(
            new VpnConnectionStatus(VpnState.Disconnected, new ServerDescription(), Guid.Empty),
            connectionManager,
            eventFacade,
            vpnConnectionSettingsProvider,
            serverPicker)
    {
        _messagingBus = messagingBus;
    }

    public VpnConnection(
        VpnConnectionStatus status,
        IVpnConnectionService connectionManager,
        IEventFacade eventFacade,
        IVpnConnectionSettingsProvider vpnConnectionSettingsProvider,
        IServerPicker serverPicker)
    {
        Status = status;
        _connectionManager = connectionManager;
        _eventFacade = eventFacade;
        _vpnConnectionSettingsProvider = vpnConnectionSettingsProvider;
        _serverPicker = serverPicker;
    }

    public VpnConnectionStatus Status { get; private set; }

    public bool IsActive()
    {
        return Status.IsUnderConnection();
    }

    public bool IsActiveInCountry(ICountryServerGroup group)
    {
        // A server description is required before the country comparison, so a connecting state
        // with no server reports false.
        return Status.IsUnderConnection() && Status.HasServerValue && IsConnectedToCountry(group);
    }

    public bool IsActiveInCity(string city)
    {
        return Status.IsUnderConnection()
               && Status.HasServerValue
               && Status.Description.MetaData.CityName.EqualsIgnoringCase(city);
    }

    public bool IsNotActiveInCountry(ICountryServerGroup group)
    {
        // Unlike IsActiveInCountry, this has no HasServerValue check, so the comparison runs on
        // whatever Description currently holds.
        return Status.IsUnderConnection() && !IsConnectedToCountry(group);
    }

    private bool IsConnectedToCountry(ICountryServerGroup group)
    {
        return Status.Description.MetaData.CountryId == group.CountryId
               && Status.Description.MetaData.CountryCode == group.CountryCode;
    }

    public async Task SynchronizeConnectionStatus()
    {
        // Routes the service's current status through ChangeStatus, so the rule that keeps the
        // server and the event publishing both apply.
        ChangeStatus(await _connectionManager.Status());
    }

    public Task Disconnect()
    {
        return _connectionManager.Disconnect();
    }

    public async Task Connect(VpnServerQuery vpnServerQuery,
        ServerDescription directServerToConnect,
        CancellationToken ct = default)
    {
        // Settings are built first because building may switch to FindingServer and pick the
        // server that the Connecting status then names.
        var vpnConnectionSettings =
            await CreateVpnConnectionSettings(vpnServerQuery, directServerToConnect, ct);

        ToggleConnectingStatus(vpnConnectionSettings.ServerDescription);
        // Each Connect passes a fresh Guid to the service, while the Connecting status set just
        // above still carries the previous ConnectionId.
        await _connectionManager.Connect(vpnConnectionSettings, Guid.NewGuid(), ct);
    }

    private void ToggleFindingServer()
    {
        _connectionManager.NotifyAdditionalState(VpnState.FindingServer);
        // Only the state changes here; the current description and connection id are carried over.
        ChangeStatus(new VpnConnectionStatus(VpnState.FindingServer, Status.Description, Status.ConnectionId));
    }

    private void ToggleConnectingStatus(ServerDescription serverToConnect)
    {
        _connectionManager.NotifyAdditionalState(VpnState.Connecting);
        ChangeStatus(new VpnConnectionStatus(VpnState.Connecting, serverToConnect, Status.ConnectionId));
    }

    public async Task Handle(VpnConnectionServiceStatusChanged notification, CancellationToken token)
    {
        // Copies state, server and connection id from the service as they are; ChangeStatus
        // decides what is kept and whether to publish.
        ChangeStatus(new VpnConnectionStatus(notification.State, notification.ServerDescription,
            notification.ConnectionId));
    }

    private void ChangeStatus(VpnConnectionStatus status)
    {
        // Example: Status is Connected on server A, and a different status with no server arrives,
        // say Disconnecting. serverStatus becomes Disconnecting with A's description and the new
        // connection id, Status takes it, and the event is raised for it. A new status with a
        // server replaces Status and is published. A status equal to the current one publishes
        // nothing. If neither status has a server, Status is replaced without an event.
        VpnConnectionStatus? serverStatus = null;

        //requirement, we want to stay on the same server until Disconnected status
        if (!Status.Equals(status) && !status.HasServerValue && Status.HasServerValue)
        {
            serverStatus = new VpnConnectionStatus(status.State, Status.Description, status.ConnectionId);
        }

        var shouldRaiseVpnStatusNotifications = !Status.Equals(status) && status.HasServerValue;
        Status = serverStatus ?? status;

        if (shouldRaiseVpnStatusNotifications)
        {
            RaiseVpnConnectionStatusChanged(status);
        }
        else if (serverStatus != null)
        {
            RaiseVpnConnectionStatusChanged(serverStatus);
        }
    }

    private void RaiseVpnConnectionStatusChanged(VpnConnectionStatus status)
    {
        // Only description and state come from the status; the other arguments are fixed to
        // TimeSpan.Zero, Guid.Empty and null, and the publish is not awaited.
        _eventFacade.Publish(
                new VpnConnectionStatusChanged(status.Description, status.State, TimeSpan.Zero, Guid.Empty, null))
            .SafeIgnore();
    }

    private async Task<VpnConnectionSettings> CreateVpnConnectionSettings(
        VpnServerQuery vpnServerQuery,
        ServerDescription? directServerToConnect,
        CancellationToken ct)
    {
        ServerDescription serverToConnect;
        // A direct server flagged as an exit node is used unchanged, and no analytics event is
        // raised.
        if (directServerToConnect is {ServerConnectRelatedInfo.IsExitNode: true})
        {
            serverToConnect = directServerToConnect;
        }
        else if (directServerToConnect is not null)
        {
            serverToConnect = directServerToConnect;
            var selectionRule = ServerSelectionRule.None;
            // The rule is Selected for every group except ExitNodes and DedicatedIp, which report
            // None.
            if (vpnServerQuery.ServerGroup != ServerGroup.ExitNodes
                && vpnServerQuery.ServerGroup != ServerGroup.DedicatedIp)
            {
                selectionRule = ServerSelectionRule.Selected;
            }

            // The event is fired without awaiting, and the source is reported as RandomFromCity in
            // this branch.
            _messagingBus.RaiseEvent(
                    ServerSideServerAnalytic.ConnectionAttemptMessage(
                        directServerToConnect,
                        vpnServerQuery.Protocol,
                        ServerListSource.RandomFromCity,
                        selectionRule,
                        vpnServerQuery.ServerGroup
                    )
                )
                .SafeIgnore();
        }
        else
        {
            try
            {
                ToggleFindingServer();
                serverToConnect = (await _serverPicker.PickBestServer(vpnServerQuery, ct)).ServerDescription;
            }
            catch (OperationCanceledException)
            {
                // On cancellation the status resets to an empty status before rethrowing, so it
                // does not stay in FindingServer.
                ChangeStatus(VpnConnectionStatus.BuildEmptyStatus());
                throw;
            }
        }

        var vpnConnectionSettings = await _vpnConnectionSettingsProvider.CreateVpnConnectionSettings(
            serverToConnect,
            vpnServerQuery.Protocol
        );
        return vpnConnectionSettings;
    }
}
