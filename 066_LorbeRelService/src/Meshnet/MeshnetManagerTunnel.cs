/*
 * Exposes the meshnet manager to the app over gRPC and passes most calls straight to
 * IMeshnetManagerService. It also pushes events back to the app through a pipe caller: NAT client
 * connects and disconnects from the routing manager, peer status changes from the meshnet service,
 * and the new meshnet state after each enable or disable. The constructor wires these callbacks
 * and replaces any handlers that were set before.
 */
using System.Net;
using System.Threading.Tasks;
using Liberation.Vpn.Meshnet;
using Microsoft.Extensions.Logging;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Discovery;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Meshnet.Contracts;
using LorbeRel.ServiceProxy.Meshnet;
using LorbeRel.Service.Contracts.Interfaces.Meshnet;
using LorbeRel.Service.Contracts.Interfaces.Security;
using LorbeRel.Service.Meshnet.Extensions;
using Enums = Liberation.Vpn.Meshnet.Enums;
using BrareVan.LorbeRel.Connection.Contracts.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet;

namespace LorbeRel.Service.Meshnet;

public class MeshnetManagerTunnel : IGrpcService<IMeshnetManagerTunnelGrpc>, IMeshnetManagerTunnelGrpc
{
    private readonly IMeshnetManagerService _meshnetManagerService;
    /// <summary>
    /// Used only for the temporary leak block, and the meshnet leak guard goes through it as well.
    /// </summary>
    private readonly ITemporaryLeakProtectionService _temporaryLeakProtectionService;

    /// <summary>
    /// This is the callback channel to the app, and every push on it goes through InvokeFirst.
    /// </summary>
    private readonly PipeCaller<IMeshnetEventsCallbackGrpc> _client;

    public MeshnetManagerTunnel(IMeshnetManagerService meshnetManagerService,
        IDraviRelRoutingManager draviRelRoutingManager,
        ITemporaryLeakProtectionService temporaryLeakProtectionService,
        IPipeDiscovery pipeDiscovery)
    {
        _meshnetManagerService = meshnetManagerService;
        _temporaryLeakProtectionService = temporaryLeakProtectionService;
        _client = pipeDiscovery.GetCaller<IMeshnetEventsCallbackGrpc>();

        // These properties are Action delegates, so the routing manager does not await the Task
        // each handler returns and does not see its errors.
        draviRelRoutingManager.ClientConnected = o => ClientConnected(o);
        draviRelRoutingManager.ClientDisconnected = o => ClientDisconnected(o);
        // Peer status changes from the meshnet service are passed on in the same way, after
        // mapping in PeerStatusChanged.
        _meshnetManagerService.MeshnetPeerStatusChanged = peer => PeerStatusChanged(peer);
    }

    public async Task EnableTemporaryLeakProtection(string[] whitelistedApps)
    {
        // Leak protection is turned on synchronously, and awaiting the completed task only gives
        // the method its async form.
        _temporaryLeakProtectionService.EnableTemporaryLeakProtection(whitelistedApps);
        await Task.CompletedTask;
    }

    public Task DisableAppliedRules() => _meshnetManagerService.DisableAppliedRules();

    public Task<byte[]> GetPrivateKey(int activeUserId) => _meshnetManagerService.GetPrivateKey(activeUserId);

    /// <summary>
    /// The enable result is returned unchanged, and StatusChanged also pushes the state that
    /// follows to the app.
    /// </summary>
    public async Task<MeshnetReturnStatus> EnableMeshnet(int activeUserId, string meshnetDeviceIp, bool needToDelayStartup, string currentWindowsUsers) =>
        StatusChanged(await _meshnetManagerService.EnableMeshnet(activeUserId, meshnetDeviceIp, needToDelayStartup, currentWindowsUsers));

    /// <summary>
    /// The meshnet leak guard is the temporary leak block with no apps added to the whitelist.
    /// </summary>
    public Task EnableMeshnetLeakGuard() => EnableTemporaryLeakProtection([]);

    /// <summary>
    /// Unlike enable and disable, starting the NAT sends no state update to the app.
    /// </summary>
    public Task<MeshnetReturnStatus> StartNat() =>
        _meshnetManagerService.StartNat();

    /// <summary>
    /// Disable also goes through StatusChanged, so the app hears the state the service is in
    /// afterwards.
    /// </summary>
    public async Task<MeshnetReturnStatus> DisableMeshnet() => StatusChanged(await _meshnetManagerService.DisableMeshnet());

    public Task<string> GetMachineUUID(MeshnetMachineUuidVersion version) => _meshnetManagerService.GetMachineUUID(version);

    public Task<byte[]> GetMachineSecretKey() => _meshnetManagerService.GetMachineSecretKey();

    public Task SaveMachineUuid(MeshnetMachineUuidVersion version) => _meshnetManagerService.SaveMachineUuid(version);

    public Task<string> GetSavedUniqueMachineIdentifier() => _meshnetManagerService.GetSavedUniqueMachineIdentifier();

    public Task<bool> ValidKeysExists(int userId) => _meshnetManagerService.ValidKeysExists(userId);

    public Task<string> GenerateKeys(int userId) => _meshnetManagerService.GenerateKeys(userId);

    public Task<string[]> GetWindowsLoggedInUsers() => _meshnetManagerService.GetWindowsLoggedInUsers();

    public Task<MeshnetState> GetMeshnetState() => _meshnetManagerService.GetMeshnetState();

    public Task<string> GetPublicKey(int activeUserId) => _meshnetManagerService.GetPublicKey(activeUserId);

    /// <summary>
    /// The permission lists are handed on as string arrays with no checks here.
    /// </summary>
    public Task<MeshnetReturnStatus> ReapplyPeersPermissions(string[] allowIncomingConnections,
        string[] allowReceivingFiles) =>
        _meshnetManagerService.ReapplyPeersPermissions(allowIncomingConnections, allowReceivingFiles);

    public Task<MeshnetReturnStatus> ReapplyRoutingPermissions(string[] whiteList,
        string[] localNetworkAccessStrings) =>
        _meshnetManagerService.ReapplyRoutingPermissions(whiteList, localNetworkAccessStrings);

    public Task SetDalroFenListenerProcess(string dalroFenListenerProcessFileName) =>
        _meshnetManagerService.SetDalroFenListenerProcess(dalroFenListenerProcessFileName);

    public async Task<MeshnetReturnStatus> AllowDalroFenListenerPermissions() =>
        await _meshnetManagerService.AllowDalroFenListenerPermissions();

    public Task<MeshnetReturnStatus> Setup(MeshnetMap mapSettings, string[] dnsAddresses) =>
        _meshnetManagerService.Setup(mapSettings, dnsAddresses);

    public Task CleanupKeys() => _meshnetManagerService.CleanupKeys();

    /// <summary>
    /// The client IP is sent in its string form, such as dotted IPv4 text.
    /// </summary>
    private async Task ClientConnected(IPAddress clientIPAddress) =>
        await _client.InvokeFirst(client =>
            client.OnClientConnectedGrpc(clientIPAddress.ToString()));

    private async Task ClientDisconnected(IPAddress clientIPAddress) =>
        await _client.InvokeFirst(client =>
            client.OnClientDisconnectedGrpc(clientIPAddress.ToString()));

    /// <summary>
    /// After an enable or disable the client hears the state the service is then in; the call is not
    /// awaited, so the caller gets its status at once.
    /// </summary>
    private MeshnetReturnStatus StatusChanged(MeshnetReturnStatus status)
    {
        // The state is read inside the background task, so the app gets whatever GetMeshnetState
        // returns at that moment, and no caller observes a failure in this task.
        _ = Task.Run(async () =>
        {
            var state = await GetMeshnetState();
            await _client.InvokeFirst(client => client.MeshnetStatusChangedGrpc(state));
        });
        return status;
    }

    /// <summary>
    /// The peer state is mapped to the contract model and sent together with the peer's hostname.
    /// </summary>
    private async Task PeerStatusChanged(MeshnetPeerStatusArgs peerStatus) =>
        await _client.InvokeFirst(client =>
            client.PeerStatusChangedGrpc(new MeshnetPeerStatusChanged(MeshnetMapper.Map(peerStatus.PeerState), peerStatus.Hostname)));
}
