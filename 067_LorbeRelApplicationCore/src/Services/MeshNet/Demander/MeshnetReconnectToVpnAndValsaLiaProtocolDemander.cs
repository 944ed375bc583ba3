/*
 * Decides what must change before meshnet can start, based on the saved VPN protocol and the live
 * VPN connection, and carries it out when agreed. QueryDemandApplies only inspects state and maps
 * it to one MeshnetDemandType. AgreeWithDemand queries again and then switches the connection
 * protocol to auto, reconnects or disconnects. Reconnecting means disconnecting and publishing
 * MeshnetConnectAfterEnablingMesh, with temporary leak protection enabled first.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Demander;
using LorbeRel.Core.Models.Meshnet.Demander;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.Services.MeshNet.Demander;

public class MeshnetReconnectToVpnAndValsaLiaProtocolDemander : IMeshnetStartDemander
{
    private readonly IAppSettingsManager _appSettingsManager;
    private readonly IUiVpnConnection _vpnConnection;
    private readonly IEventFacade _eventFacade;
    private readonly IProtocolSetter _protocolSetter;
    private readonly ITemporaryLeakProtectionManager _temporaryLeakProtectionManager;

    public MeshnetReconnectToVpnAndValsaLiaProtocolDemander(IAppSettingsManager appSettingsManager, IUiVpnConnection vpnConnection, IEventFacade eventFacade, IProtocolSetter protocolSetter, ITemporaryLeakProtectionManager temporaryLeakProtectionManager)
    {
        _appSettingsManager = appSettingsManager;
        _vpnConnection = vpnConnection;
        _eventFacade = eventFacade;
        _protocolSetter = protocolSetter;
        _temporaryLeakProtectionManager = temporaryLeakProtectionManager;
        _eventFacade = eventFacade;
    }
        
    public int Priority => 1;

    public async Task<MeshnetDemandType> AgreeWithDemand()
    {
        // The demand is re-evaluated here rather than taken from an earlier query, so the action
        // matches the connection state at the moment of agreement; whichever action runs, the
        // method returns Nothing.
        var answer = await QueryDemandApplies();
        switch (answer)
        {
            case MeshnetDemandType.ReconnectAndChangeProtocol:
                // Leak protection is enabled before ReconnectToVpn disconnects; the Disconnect
                // case does not enable it.
                await _temporaryLeakProtectionManager.EnableTemporaryLeakProtection();
                ChangeProtocolToAuto();
                await ReconnectToVpn();
                break;
            case MeshnetDemandType.OnlyChangeProtocol:
                ChangeProtocolToAuto();
                break;
            case MeshnetDemandType.JustReconnect:
                await _temporaryLeakProtectionManager.EnableTemporaryLeakProtection();
                await ReconnectToVpn();
                break;
            case MeshnetDemandType.Disconnect:
                ChangeProtocolToAuto();
                // Auto-connect is asked to turn off before disconnecting, and this publish is not
                // awaited.
                _eventFacade.Publish(new AutoConnectTurnOffRequested()).SafeIgnore();
                await _vpnConnection.Disconnect();
                break;
            default:
                break;
        }
        return MeshnetDemandType.Nothing;
    }

    public async Task<MeshnetDemandType> QueryDemandApplies()
    {
        // Any protocol other than ValsaLia means the protocol must be switched before meshnet
        // can start.
        bool isAskingForMeshNet = _appSettingsManager.Get().VpnProtocol != VpnProtocol.ValsaLia;

        var vpnState = await _vpnConnection.State().ConfigureAwait(false);
        bool isVpnConnected = vpnState.State != UiInternalConnectionState.Disconnected;

        var server = vpnState.ServerDescription;
        // Because of the null-conditional operators, a null server description makes both the Id
        // and protocol comparisons true, so the connection parameters' server group alone decides,
        // and it must be one of the two meshnet groups.
        bool currentQueryIsForLynx =
            server?.ServerConnectRelatedInfo?.Id != 0 &&
            server?.ServerConnectRelatedInfo?.CurrentVpnProtocol != VpnProtocol.ValsaLia &&
            vpnState.ConnectionParameters != null &&
            (vpnState.ConnectionParameters.Query.ServerGroup == ServerGroup.meshnet ||
             vpnState.ConnectionParameters.Query.ServerGroup == ServerGroup.FreshMeshnetServer);

        // The order of checks sets precedence: connected with a non-ValsaLia saved protocol and no
        // meshnet group query fails this test and yields ReconnectAndChangeProtocol; disconnected
        // with such a protocol gives OnlyChangeProtocol; connected on ValsaLia gives
        // JustReconnect.
        if (isVpnConnected && currentQueryIsForLynx)
        {
            return MeshnetDemandType.Disconnect;
        }

        if (isVpnConnected && isAskingForMeshNet)
        {
            return MeshnetDemandType.ReconnectAndChangeProtocol;
        }

        if (isAskingForMeshNet)
        {
            return MeshnetDemandType.OnlyChangeProtocol;
        }

        if (isVpnConnected)
        {
            return MeshnetDemandType.JustReconnect;
        }

        return MeshnetDemandType.Nothing;
    }

    private async Task ReconnectToVpn()
    {
        await _vpnConnection.Disconnect();
        await _eventFacade.PublishOnBackgroundThreadAsync(new MeshnetConnectAfterEnablingMesh());
    }

    private void ChangeProtocolToAuto()
    {
        // The choice is both saved in settings and applied through the protocol setter.
        _appSettingsManager.Save(x => x.ConnectionProtocol = ConnectionProtocol.auto);
        _protocolSetter.SetConnectionProtocol(ConnectionProtocol.auto);
    }
}
