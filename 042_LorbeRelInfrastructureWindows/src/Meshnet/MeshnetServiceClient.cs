using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.ServiceProxy.Meshnet;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Discovery;
using MeshnetMap = LorbeRel.Core.Models.Meshnet.Contracts.MeshnetMap;

namespace LorbeRel.Infrastructure.Windows.Meshnet
{
    /// <summary>
    /// The service's Meshnet manager, reached over its IMeshnetManagerTunnelGrpc pipe found by
    /// discovery. With no service pipe found, status calls answer Error (the status default), reads
    /// answer empty, and commands are not sent. The app's IPC server serves its callbacks, which it
    /// publishes as the Meshnet events the app handles.
    /// </summary>
    public class MeshnetServiceClient : IMeshnetServiceClient, IMeshnetEventsCallbackGrpc, IGrpcService<IMeshnetEventsCallbackGrpc>
    {
        private readonly PipeCaller<IMeshnetManagerTunnelGrpc> _client;
        /// <summary>The in-process event facade, taken as its base: MeshnetStateEvent is a base event.</summary>
        private readonly BrareVan.Communication.InProcess.IEventFacade _eventFacade;
        private SynchronizationContext? _synchronizationContext;

        public MeshnetServiceClient(IPipeDiscovery pipeDiscovery, IEventFacade eventFacade)
        {
            _client = pipeDiscovery.GetCaller<IMeshnetManagerTunnelGrpc>();
            _eventFacade = eventFacade;
        }

        /// <summary>
        /// The context the Meshnet state notification is published on (the UI's).
        /// </summary>
        public void AttachSynchronizationContext(SynchronizationContext context)
        {
            _synchronizationContext = context;
        }

        public Task EnableMeshnetLeakGuard() => _client.InvokeFirst(c => c.EnableMeshnetLeakGuard());

        public Task<MeshnetReturnStatus> Enable(int activeUserId, string meshnetDeviceIp, bool needToDelayStartup, string currentWindowsUsers) =>
            Status(c => c.EnableMeshnet(activeUserId, meshnetDeviceIp, needToDelayStartup, currentWindowsUsers));

        public Task<MeshnetReturnStatus> DisableMeshnet() => Status(c => c.DisableMeshnet());

        public Task<MeshnetReturnStatus> StartNat() => Status(c => c.StartNat());

        public Task<string> GetPublicKey(int activeUserId) => _client.InvokeFirstOrDefault(c => c.GetPublicKey(activeUserId), string.Empty);

        public Task<MeshnetReturnStatus> SetupMesh(MeshnetMap meshMap, string[] dnsAddresses) => Status(c => c.Setup(meshMap, dnsAddresses));

        public Task<MeshnetReturnStatus> ReapplyPeersPermissions(string[] allowIncomingConnections, string[] allowReceivingFiles) =>
            Status(c => c.ReapplyPeersPermissions(allowIncomingConnections, allowReceivingFiles));

        public Task<MeshnetReturnStatus> ReapplyRoutingPermissions(string[] whiteList, string[] localNetworkAccessIps) =>
            Status(c => c.ReapplyRoutingPermissions(whiteList, localNetworkAccessIps));

        public Task<MeshnetReturnStatus> AllowDalroFenListenerPermissions() => Status(c => c.AllowDalroFenListenerPermissions());

        public Task<string> GetMachineUUID(MeshnetMachineUuidVersion version) =>
            _client.InvokeFirstOrDefault(c => c.GetMachineUUID(version), string.Empty);

        public Task<byte[]> GetMachineSecretKey() => _client.InvokeFirstOrDefault(c => c.GetMachineSecretKey(), Array.Empty<byte>());

        public Task CleanupKeys() => _client.InvokeFirst(c => c.CleanupKeys());

        public Task<byte[]> GetPrivateKey(int activeUserId) => _client.InvokeFirstOrDefault(c => c.GetPrivateKey(activeUserId), Array.Empty<byte>());

        public Task SaveMachineUuid(MeshnetMachineUuidVersion version) => _client.InvokeFirst(c => c.SaveMachineUuid(version));

        public Task<string> GetSavedUniqueMachineIdentifier() =>
            _client.InvokeFirstOrDefault(c => c.GetSavedUniqueMachineIdentifier(), string.Empty);

        public async Task<MeshnetState> GetState() => ForApp(await _client.InvokeFirstOrDefault(c => c.GetMeshnetState(), MeshnetState.Off));

        /// <summary>
        /// The service reports Meshnet on combined with the VPN's state; the app reads each of those as Enabled.
        /// </summary>
        private static MeshnetState ForApp(MeshnetState state) =>
            state is MeshnetState.VPNDisabledMeshnetEnabled or MeshnetState.VPNConnectingMeshnetEnabled or MeshnetState.VPNConnectedMeshnetEnabled
                ? MeshnetState.Enabled
                : state;

        /// <summary>
        /// Reads the state and publishes it as a MeshnetStateEvent, on the attached context when
        /// there is one.
        /// </summary>
        public async Task<MeshnetState> GetMeshnetStateAndNotify()
        {
            var state = await GetState().ConfigureAwait(false);
            var context = _synchronizationContext;
            await Publish(new MeshnetStateEvent(state)).ConfigureAwait(false);
            return state;
        }

        public Task OnClientConnectedGrpc(string ipClient) => Publish(new MeshnetClientConnectedEvent(System.Net.IPAddress.Parse(ipClient)));

        public Task OnClientDisconnectedGrpc(string ipClient) => Publish(new MeshnetClientDisconnectedEvent(System.Net.IPAddress.Parse(ipClient)));

        public Task PeerStatusChangedGrpc(MeshnetPeerStatusChanged peerStatus) => Publish(new MeshnetPeerStatusChangedEvent(peerStatus));

        public Task MeshnetStatusChangedGrpc(MeshnetState state) => Publish(new MeshnetStateEvent(ForApp(state)));

        public Task MeshnetSensReconnectGrpc(MeshnetSensReconnectEvent sensEvent) => Publish(sensEvent);

        /// <summary>
        /// Publishes on the attached context when there is one.
        /// </summary>
        private Task Publish<T>(T @event) where T : BrareVan.Communication.InProcess.IBaseEvent
        {
            var context = _synchronizationContext;
            if (context == null)
            {
                return _eventFacade.PublishAsync(@event);
            }

            context.Post(_ => _eventFacade.PublishAndForget(@event), null);
            return Task.CompletedTask;
        }

        public Task<bool> ValidKeysExists(int userId) => _client.InvokeFirstOrDefault(c => c.ValidKeysExists(userId), false);

        public Task<string> GenerateKeys(int userId) => _client.InvokeFirstOrDefault(c => c.GenerateKeys(userId), string.Empty);

        public Task<string[]> GetWindowsLoggedInUsers() => _client.InvokeFirstOrDefault(c => c.GetWindowsLoggedInUsers(), Array.Empty<string>());

        private Task<MeshnetReturnStatus> Status(Func<IMeshnetManagerTunnelGrpc, Task<MeshnetReturnStatus>> call) =>
            _client.InvokeFirstOrDefault(call, MeshnetReturnStatus.Error);
    }
}
