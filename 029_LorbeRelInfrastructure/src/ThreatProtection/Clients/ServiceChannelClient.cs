/*
 * Answers threat-protection service-channel calls by forwarding them to an IPC client, or for
 * readiness to a TCP settings client, based on a feature flag read on each call. Readiness hands
 * both paths to GrpcWithFallback, and registration goes through IPC only. Status, gRPC channel
 * changes and pings always use the IPC client.
 */
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Infrastructure.gRPC;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;
using System;
using System.Threading;
using System.Threading.Tasks;
using ThreatProtection.Contracts.Ipc;
using IServiceChannelIpcClient = LorbeRel.Core.Interfaces.ThreatProtection.IServiceChannelIpcClient;

namespace LorbeRel.Infrastructure.ThreatProtection.Clients
{
    public class ServiceChannelClient : IServiceChannelClient
    {
        private readonly IServiceChannelIpcClient _ipcClient;
        private readonly IThreatProtectionSettingsTcpClient _tcpClient;
        private readonly IGrpcFeatureFlag _grpcFlag;
        private readonly ICrashReporting _crashReporting;

        public ServiceChannelClient(
            IServiceChannelIpcClient ipcClient,
            IThreatProtectionSettingsTcpClient tcpClient,
            IGrpcFeatureFlag grpcFlag,
            ICrashReporting crashReporting)
        {
            _ipcClient = ipcClient;
            _tcpClient = tcpClient;
            _grpcFlag = grpcFlag;
            _crashReporting = crashReporting;
        }

        public async Task<bool> IsServiceReady()
        {
            // The flag is awaited first, and both readiness checks are passed as unstarted
            // delegates, so ExecuteAsync chooses which one runs.
            return await GrpcWithFallback.ExecuteAsync<bool>(
                () => _ipcClient.IsServiceReady(),
                () => _tcpClient.IsClientServerReady(),
                await _grpcFlag.GetIsThreatProtectionIpcEnabled());
        }

        /// <summary>
        /// Comes from the IPC client even when the flag turns IPC off.
        /// </summary>
        public IServiceChannelStatus IpcClient => _ipcClient.IpcClient;

        public async Task<bool> RegisterClientsChannel(string channelName)
        {
            if (await _grpcFlag.GetIsThreatProtectionIpcEnabled())
            {
                // With IPC disabled nothing is registered, since the TCP link has no channel to
                // register.
                return await _ipcClient.RegisterChannel(channelName);
            }

            // Callers see success when the flag is off, so they go on as if registration had
            // worked.
            return true;
        }

        public Task SetGrpcChannelStatus(bool enabled, int timeoutMs)
        {
            // Forwarded to IPC without checking the flag.
            return _ipcClient.SetGrpcChannelStatus(enabled, timeoutMs);
        }

        public Task<bool> Ping(CancellationToken ct)
        {
            return _ipcClient.Ping(ct);
        }
    }
}
