/*
 * Gives callers one file-protection API over two transports, an IPC client and a TCP client,
 * injected along with a feature flag. Each routed method builds two deferred calls, one per
 * transport, awaits the flag's GetIsThreatProtectionIpcEnabled, and hands all three to
 * GrpcWithFallback.ExecuteAsync, which decides what runs and supplies the result. The flag is read
 * again on every call, so the class keeps no transport mode of its own between calls. A few
 * members skip this routing and talk to a single transport directly.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.ThreatProtection.MalwareDetection;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Infrastructure.gRPC;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;

namespace LorbeRel.Infrastructure.ThreatProtection.Clients
{
    public class FileProtectionClient : IFileProtectionClient
    {
        private readonly IFileProtectionTcpClient _tcpClient;

        private readonly IFileProtectionIpcClient _ipcClient;

        /// <summary>
        /// A true answer from GetIsThreatProtectionIpcEnabled means IPC mode; ConnectToFileScanner
        /// below treats false as TCP mode.
        /// </summary>
        private readonly IGrpcFeatureFlag _grpcFlag;

        public FileProtectionClient(IFileProtectionTcpClient tcpClient, IFileProtectionIpcClient ipcClient, IGrpcFeatureFlag grpcFlag)
        {
            _tcpClient = tcpClient;
            _ipcClient = ipcClient;
            _grpcFlag = grpcFlag;
        }

        public async Task Start(bool deepScanEnabled)
        {
            // The lambdas defer both transport calls, so neither starts until the helper invokes
            // it; calling the client methods directly here would start the IPC and TCP operations
            // together. The flag is awaited after the lambdas are built but before ExecuteAsync
            // runs.
            await GrpcWithFallback.ExecuteAsync(
                () => _ipcClient.Start(deepScanEnabled),
                () => _tcpClient.Start(deepScanEnabled),
                await _grpcFlag.GetIsThreatProtectionIpcEnabled());
        }

        public async Task Stop()
        {
            await GrpcWithFallback.ExecuteAsync(
                () => _ipcClient.Stop(),
                () => _tcpClient.Stop(),
                await _grpcFlag.GetIsThreatProtectionIpcEnabled());
        }

        public async Task<bool> IsStarted()
        {
            return await GrpcWithFallback.ExecuteAsync(
                () => _ipcClient.IsStarted(),
                () => _tcpClient.IsStarted(),
                await _grpcFlag.GetIsThreatProtectionIpcEnabled());
        }

        public async Task SetFilesMonitoringStatus(bool enabled, bool deepScanEnabled)
        {
            await GrpcWithFallback.ExecuteAsync(
                () => _ipcClient.SetFilesMonitoringStatus(enabled, deepScanEnabled),
                () => _tcpClient.SetFilesMonitoringStatus(enabled, deepScanEnabled),
                await _grpcFlag.GetIsThreatProtectionIpcEnabled());
        }

        // only used in TCP mode
        public async Task ConnectToFileScanner(CancellationToken ct)
        {
            // When the flag is true, the method completes without calling anything and ct goes
            // unused.
            if (!await _grpcFlag.GetIsThreatProtectionIpcEnabled())
            {
                await _tcpClient.ConnectToFileScanner(ct);
            }
        }

        public async Task<IEnumerable<FileInScanInfo>> GetNowScanning()
        {
            return await GrpcWithFallback.ExecuteAsync(
                () => _ipcClient.GetNowScanning(),
                () => _tcpClient.GetNowScanning(),
                await _grpcFlag.GetIsThreatProtectionIpcEnabled());
        }

        public async Task<IEnumerable<FileActivityDetails>> GetHistory(int take, int skip)
        {
            // take and skip reach whichever transport runs unchanged; nothing here checks their
            // range, so paging rules are left to the transport.
            return await GrpcWithFallback.ExecuteAsync(
                () => _ipcClient.GetHistory(take, skip),
                () => _tcpClient.GetHistory(take, skip),
                await _grpcFlag.GetIsThreatProtectionIpcEnabled());
        }

        public async Task ClearHistory()
        {
            await GrpcWithFallback.ExecuteAsync(
                () => _ipcClient.ClearHistory(),
                () => _tcpClient.ClearHistory(),
                await _grpcFlag.GetIsThreatProtectionIpcEnabled());
        }

        public async Task<bool> CancelScan(Guid scanId)
        {
            return await GrpcWithFallback.ExecuteAsync(
                () => _ipcClient.CancelScan(scanId),
                () => _tcpClient.CancelScan(scanId),
                await _grpcFlag.GetIsThreatProtectionIpcEnabled());
        }

        public async Task SetDeepScanStatus(bool enabled)
        {
            await GrpcWithFallback.ExecuteAsync(
                () => _ipcClient.SetDeepScanStatus(enabled),
                () => _tcpClient.SetDeepScanStatus(enabled),
                await _grpcFlag.GetIsThreatProtectionIpcEnabled());
        }

        // The two calls below go over IPC only: the TCP channel has neither.
        public Task SetDeviceLocationCountry(string country)
        {
            // No flag is read, so this reaches the IPC client even when the flag is false, and the
            // task is returned rather than awaited, so any fault surfaces at the caller's await.
            return _ipcClient.SetDeviceLocationCountry(country);
        }

        public Task<int> GetScannedMalwareCount()
        {
            return _ipcClient.GetScannedMalwareCount();
        }
    }
}
