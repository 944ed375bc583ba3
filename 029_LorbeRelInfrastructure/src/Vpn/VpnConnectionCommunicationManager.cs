/*
 * Forwards connect, disconnect and status queries to the remote VPN service, adding a permission
 * flag and a retry count to each call. Both values come from GetGrpcStatus, which reads the retry
 * count from remote config settings on every call and reports permission as granted. Connect alone
 * takes a cancellation token, checks it after that lookup and logs to the logger queue before
 * forwarding.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Logging;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.VpnProxy;

namespace LorbeRel.Infrastructure.Vpn
{
    public class VpnConnectionCommunicationManager : IVpnConnectionCommunicationManager
    {
        private readonly IVpnServiceRemote _serviceRemote;
        private readonly IRemoteConfigSettingsManager _remoteConfigSettings;
        private readonly ILoggerQueue _loggerQueue;

        public VpnConnectionCommunicationManager(IVpnServiceRemote serviceRemote,
            IRemoteConfigSettingsManager remoteConfigSettings, ILoggerQueue loggerQueue)
        {
            _serviceRemote = serviceRemote;
            _remoteConfigSettings = remoteConfigSettings;
            _loggerQueue = loggerQueue;
        }

        public async Task Connect(VpnConnectionProxy serverConnection, CancellationToken ct = default(CancellationToken))
        {
            var (permissionGranted, grpcRetryCount) = await GetGrpcStatus();
            // Checked after the settings read, so a token cancelled meanwhile stops before the
            // remote call.
            ct.ThrowIfCancellationRequested();
            _loggerQueue.Enqueue("Executing connect using GRPC VpnConnectionCommunicationManager");
            await _serviceRemote.Connect(serverConnection, permissionGranted, grpcRetryCount, ct);
        }

        public async Task Disconnect()
        {
            var (permissionGranted, grpcRetryCount) = await GetGrpcStatus();
            await _serviceRemote.Disconnect(permissionGranted, grpcRetryCount);
        }

        public async Task<VpnConnectionStatusProxy> GetCurrentConnection()
        {
            var (permissionGranted, grpcRetryCount) = await GetGrpcStatus();
            return await _serviceRemote.GetCurrentConnection(permissionGranted, grpcRetryCount);
        }

        /// <summary>
        /// Returns (permissionGranted, grpcRetryCount), where the first item is fixed at true.
        /// </summary>
        private async Task<(bool, int)> GetGrpcStatus()
        {
            var grpcRetryCount = await _remoteConfigSettings.GetGrpcRetryCount();
            return (true, grpcRetryCount);
        }
    }
}
