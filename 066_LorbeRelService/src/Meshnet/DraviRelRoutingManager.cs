/*
 * Runs the meshnet NAT that routes peer traffic through this machine's tunnel. StartNat clears the
 * Windows routing prerequisites, starts the NAT through the builder, points it at the device for
 * the current VPN state and enables routing on the Telio adapter. StopNat tears it down. While it
 * runs, network state notifications retarget the NAT, and AddClients sets which peers may reach
 * the local network. NAT client connect and disconnect events are passed on through the
 * ClientConnected and ClientDisconnected properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Liberation.Vpn.Telio.Management.Interfaces;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Connection.Contracts;
using BrareVan.LorbeRel.Connection.Contracts.Interfaces;
using LorbeRel.Core.Models.VpnProxy;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Nat.Entities;
using LorbeRel.Nat.Interfaces;
using LorbeRel.Nat.Mapping;
using IPAddress = System.Net.IPAddress;
using LorbeRel.Service.VpnService.Notifications;

namespace LorbeRel.Service.Meshnet;

public class DraviRelRoutingManager : IDraviRelRoutingManager,
    IEventHandler<OnNetworkStateChanged>
{
    private readonly INatBuilder _natBuilder;
    private readonly ILogger _logger;
    private readonly ITelioBase _telioBase;
    private readonly IDraviRelRoutingPrerequisiteManager _routingPrerequisiteManager;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    /// <summary>
    /// This is set only after Start and SetTargetDevice finish, and StopNat clears it, so a second
    /// StartNat stops the running NAT first.
    /// </summary>
    private bool _isNatStarted;

    public Action<IPAddress> ClientConnected { get; set; }
    public Action<IPAddress> ClientDisconnected { get; set; }
    public INatConfiguration NatConfiguration { get; set; }

    public DraviRelRoutingManager(INatBuilder natBuilder,
        ITelioBase telioBase,
        IDraviRelRoutingPrerequisiteManager routingPrerequisiteManager,
        IVpnConnectionManager vpnConnectionManager,
        ILogger<DraviRelRoutingManager> logger)
    {
        _natBuilder = natBuilder;
        _telioBase = telioBase;
        _routingPrerequisiteManager = routingPrerequisiteManager;
        _vpnConnectionManager = vpnConnectionManager;
        _logger = logger;

        _natBuilder.Options.LogLevel = MelranexLogLevel.Info;
        // NAT library messages go to the service logger. Spam-level lines are dropped before
        // MapLog, which would otherwise map them to Error through its default case.
        _natBuilder.Options.OnLogAction = (level, text) =>
        {
            if (level == MelranexLogLevel.Spam)
            {
                return;
            }

            _logger.Log(MapLog(level), text);
        };
    }

    public async Task StartNat()
    {
        if (_isNatStarted)
        {
            StopNat();
        }

        // Prerequisite cleanup runs before every start, restarts included, and it catches and
        // reports its own failures, so the start continues either way.
        _routingPrerequisiteManager.ExecutePrerequisiteCleanup();

        // The current configuration, null unless something set it earlier, is passed in and
        // replaced by what Start returns. AddClients and Handle later act on this returned
        // configuration.
        NatConfiguration = _natBuilder.Start(NatConfiguration);
        NatConfiguration.SetTargetDevice(GetTargetDevice());

        _isNatStarted = true;

        _natBuilder.Options.ShouldAcceptAllClients = false;
        _natBuilder.Options.DoLogPacket = (iface, packet) => false;
        // Telio is awaited to get the client, then its device index is awaited, and that index is
        // passed as a string to enable routing on the adapter.
        _natBuilder.EnableAdapterRouting((await (await _telioBase.Telio).GetDeviceIndex()).ToString());

        // These handlers read the properties when an event fires, so a later assignment, such as
        // the one in MeshnetManagerTunnel, takes effect. When no handler is set, the event is
        // ignored.
        _natBuilder.Options.OnClientConnected = ipClient => ClientConnected?.Invoke(ipClient);
        _natBuilder.Options.OnClientDisconnected = ipClient => ClientDisconnected?.Invoke(ipClient);

        _logger.LogInformation("Started routing");
    }

    public void AddClients(IPAddress[] clientsIPAddresses, IPAddress[] localNetworkAccessList)
    {
        // The call does nothing until StartNat has produced a configuration.
        if (NatConfiguration == null)
        {
            return;
        }

        NatConfiguration.Clients = clientsIPAddresses;
        SetClientRights(clientsIPAddresses, localNetworkAccessList, NatConfiguration);
    }

    private void SetClientRights(IPAddress[] clientsIPAddresses, IPAddress[] localNetworkAccessList,
        INatConfiguration natConfiguration)
    {
        var routing = natConfiguration.Routing;
        // Every listed client gets rights, but only clients that are also in the access list get
        // local network access. For example, clients A and B with access list [B] give A false and
        // B true.
        var localNetworkAccessHashSet = new HashSet<IPAddress>(localNetworkAccessList);
        foreach (var clientIPAddress in clientsIPAddresses)
        {
            var isLocalNetworkAccessAvailable = localNetworkAccessHashSet.Contains(clientIPAddress);
            routing.SetClientsRights(clientIPAddress.ToIp4(), new ClientRights
            {
                LocalNetworkAccess = isLocalNetworkAccessAvailable,
            });
        }
    }

    public void StopNat()
    {
        try
        {
            NatConfiguration?.Stop();
            _logger.LogInformation("Stopped routing");
        }
        catch (ArgumentException ex)
        {
            // An ArgumentException from Stop is only logged as a warning, and the finally block
            // clears the started flag whether or not stopping worked.
            _logger.LogWarning(ex, "Nat is not configured");
        }
        finally
        {
            _isNatStarted = false;
        }
    }

    /// <summary>
    /// Keeps the NAT target in step with the tunnel: none when the VPN is off, Valsalia for that
    /// protocol, otherwise OpenVPN.
    /// </summary>
    public async Task Handle(OnNetworkStateChanged notification, CancellationToken cancellationToken)
    {
        if (!notification.IsVpnOn)
        {
            NatConfiguration?.SetTargetDevice(TargetDevice.None);
            return;
        }

        if (notification.ConnectionProtocol == VpnProtocolProxy.ValsaLiaUdp)
        {
            NatConfiguration?.SetTargetDevice(TargetDevice.Valsalia);
            return;
        }

        NatConfiguration?.SetTargetDevice(TargetDevice.Openvpn);
    }

    private TargetDevice GetTargetDevice()
    {
        // In the Connected state the device comes from the connection's protocol. Any other state,
        // such as Connecting, gives None.
        if (_vpnConnectionManager.VpnStatus.State == Liberation.Vpn.VPN.VpnState.Connected)
        {
            // Assumes the connection Tag holds the VpnConnectionProxy the connect request set whenever
            // the state is Connected; any other type throws InvalidCastException.
            return ((VpnConnectionProxy)_vpnConnectionManager.VpnStatus.Connection.Tag).VpnProtocol ==
                   VpnProtocolProxy.ValsaLiaUdp
                ? TargetDevice.Valsalia
                : TargetDevice.Openvpn;
        }

        return TargetDevice.None;
    }

    /// <summary>
    /// Silent maps to Critical, and any level not listed falls back to Error.
    /// </summary>
    private static LogLevel MapLog(MelranexLogLevel level) =>
        level switch
        {
            MelranexLogLevel.Debug => LogLevel.Debug,
            MelranexLogLevel.Trace => LogLevel.Trace,
            MelranexLogLevel.Info => LogLevel.Information,
            MelranexLogLevel.Warning => LogLevel.Warning,
            MelranexLogLevel.Error => LogLevel.Error,
            MelranexLogLevel.Silent => LogLevel.Critical,
            _ => LogLevel.Error,
        };
}
