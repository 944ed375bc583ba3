/*
 * Turns a Meshnet device choice into VPN connect and disconnect requests sent over the in-process
 * event bus. StartRouting looks the device up among exit-node servers by public key and publishes
 * a connection request aimed directly at that server. StopRouting publishes a disconnect only when
 * the active VPN server's IP equals the given device IP. The two methods identify the device
 * differently, one by key and one by IP.
 */
using System.Linq;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Application.UIServices.Meshnet;

public class MeshnetTrafficRoutingConnector
{
    private readonly IExitNodesServers _servers;
    private readonly IConnectionConfigFacade _connectionFlowConfigStore;
    private readonly IVpnConnectionStateService _vpnConnectionStateService;
    private readonly IEventFacade _eventFacade;

    public MeshnetTrafficRoutingConnector(IExitNodesServers servers, IConnectionConfigFacade connectionFlowConfigStore,
        IVpnConnectionStateService vpnConnectionStateService, IEventFacade eventFacade)
    {
        _servers = servers;
        _connectionFlowConfigStore = connectionFlowConfigStore;
        _vpnConnectionStateService = vpnConnectionStateService;
        _eventFacade = eventFacade;
    }

    public async Task StartRouting(string devicePublicKey)
    {
        var servers = await _servers.Servers();
        // The first exit-node server whose public key equals the device key is used. An unknown
        // key ends the call quietly, and no request is sent.
        var server = servers.FirstOrDefault(x => x.ServerConnectRelatedInfo.PublicKey == devicePublicKey);
        if (server is null)
        {
            return;
        }

        // The query carries the currently configured protocol and the exit-node group, while
        // DirectServerToConnect names the exact server.
        var connectionParameters = new UiConnectParameters()
        {
            Query = new VpnServerQuery(
                    protocol: await _connectionFlowConfigStore.GetVpnProtocol(),
                    serverGroup: ServerGroup.ExitNode
                ),
            DirectServerToConnect = server,
            ConnectionType = ConnectionType.Exit,
            AnalyticsData = new ConnectAnalyticsData
            {
                Origin = ConnectOrigin.ExitNodesList,
            },
        };

        // The request is published without waiting, so the method returns once it is sent, not
        // once the connection exists.
        _eventFacade.PublishAndForget(new LegacyConnectionRequested(connectionParameters));
    }

    public async Task StopRouting(string deviceIp)
    {
        // If no server is active, or a different server is active, nothing is published, so
        // stopping leaves a connection to another server alone.
        if (_vpnConnectionStateService.ActiveServer?.ServerConnectRelatedInfo.Ip == deviceIp)
        {
            await _eventFacade.PublishAsync(new LegacyDisconnectRequested(new DisconnectAnalyticsData { Origin = DisconnectOrigin.ExitNodesList }));
        }
    }
}
