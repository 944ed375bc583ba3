/*
 * Stores a chosen connection protocol in the connection config and announces it through events,
 * whether it is called directly or reached through commands. The constructor registers handlers
 * for ChangeConnectionProtocol and ChangeProtocolToUdp on the command target, and Dispose removes
 * both. A ConnectionProtocol is mapped to a VpnProtocol, and both values are stored through the
 * config facade. Each store reports whether its value changed, and that decides whether
 * ProtocolSettingsChanged is published.
 */
using BrareVan.Communication.InProcess;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Notifications;
using BrareVan.LorbeRel.Vpn.Services.CalroRio;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Handlers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Application.Localization.Extensions;

namespace LorbeRel.Application.UIServices.Settings;

public sealed class ProtocolSetter : LorbeRel.Core.Interfaces.Settings.IProtocolSetter, IDisposable
{
    private readonly ICalroRioTransportRotator _calroRioTransportRotator;
    private readonly IConnectionConfigFacade _connectionFlowConfigStore;
    private readonly ICommandTarget _commandTarget;
    private readonly ICommandSource _commandSource;
    private readonly IEventFacade _eventFacade;

    public ProtocolSetter(
        ICalroRioTransportRotator calroRioTransportRotator,
        IConnectionConfigFacade connectionFlowConfigStore,
        ICommandTarget commandTarget,
        ICommandSource commandSource,
        IEventFacade eventFacade)
    {
        _calroRioTransportRotator = calroRioTransportRotator;
        _connectionFlowConfigStore = connectionFlowConfigStore;
        _commandTarget = commandTarget;
        _commandSource = commandSource;
        _eventFacade = eventFacade;
        _commandTarget.Add<ChangeConnectionProtocol>(OnSetProtocol);
        _commandTarget.Add<ChangeProtocolToUdp>(OnSetProtocolToUdp);
    }

    public async Task SetConnectionProtocol(ConnectionProtocol connectionProtocol)
    {
        // Both setters run on every call; ProtocolSettingsChanged fires only if either value
        // differed, while ConnectionProtocolChanged is published every time, even when nothing
        // changed.
        var isVpnProtocolChanged = await SetProtocolInSettings(connectionProtocol);
        var isConnectionProtocolChanged = await _connectionFlowConfigStore.SetConnectionProtocolIfChanged(connectionProtocol);
        if (isVpnProtocolChanged || isConnectionProtocolChanged)
        {
            await _eventFacade.Publish(new ProtocolSettingsChanged());
        }

        await _eventFacade.Publish(new ConnectionProtocolChanged(connectionProtocol));
    }

    private Task<bool> SetProtocolInSettings(ConnectionProtocol connectionProtocol)
    {
        // WireGuard UDP takes whatever transport the rotator currently holds, and WireGuard TCP
        // and ValsaLia both map to ValsaLia. Any other value leaves the VPN protocol alone and
        // reports false, although the connection protocol is still stored.
        return connectionProtocol switch
        {
            ConnectionProtocol.OpenVPN_UDP => SetVpnProtocol(VpnProtocol.OpenVpnUdp),
            ConnectionProtocol.OpenVPN_TCP => SetVpnProtocol(VpnProtocol.OpenVpnTcp),
            ConnectionProtocol.WireGuard_UDP => SetVpnProtocol(_calroRioTransportRotator.CurrentTransport),
            ConnectionProtocol.WireGuard_TCP or ConnectionProtocol.ValsaLia => SetVpnProtocol(VpnProtocol.ValsaLia),
            _ => Task.FromResult(false)
        };
    }

    private Task<bool> SetVpnProtocol(VpnProtocol vpnProtocol)
    {
        return _connectionFlowConfigStore.SetVpnProtocolIfChanged(vpnProtocol);
    }

    private async Task OnSetProtocolToUdp(ChangeProtocolToUdp a, CancellationToken ct)
    {
        // Sends ChangeConnectionProtocol with Auto, which reaches OnSetProtocol when routed to
        // this command target. Only after that is the VPN protocol forced to OpenVPN UDP, so UDP
        // overrides whatever Auto mapped to. The token passed here is CancellationToken.None, not
        // ct.
        await _commandSource
            .Command<ChangeConnectionProtocol>(ChangeConnectionProtocol.Auto, error => error.LastException, CancellationToken.None)
            .ConfigureAwait(false);

        await _connectionFlowConfigStore.SetVpnProtocol(VpnProtocol.OpenVpnUdp).ConfigureAwait(false);

        // Both events are published unconditionally, without checking whether the stored values
        // changed.
        await _eventFacade.Publish(new ProtocolSettingsChanged());
        await _eventFacade.Publish(new AutoConnectProtocolChanged());
    }

    private Task OnSetProtocol(ChangeConnectionProtocol protocol, CancellationToken ct)
    {
        // The command carries the protocol by its value name, which is converted back to the enum
        // before applying it.
        return SetConnectionProtocol(protocol.Protocol.GetEnumValueByValueName<ConnectionProtocol>());
    }

    public void Dispose()
    {
        // Removes the two handlers registered in the constructor, so the command target stops
        // calling into this instance.
        _commandTarget.Remove<ChangeProtocolToUdp>();
        _commandTarget.Remove<ChangeConnectionProtocol>();
    }
}
