/*
 * Exposes URL protection, covering start and stop, referrer and tracker history, and URL
 * categories, through an IPC client and a TCP client behind one interface. Every method has the
 * same shape: both transport calls are wrapped in lambdas so neither runs yet,
 * GetIsThreatProtectionIpcEnabled is awaited fresh, and GrpcWithFallback.ExecuteAsync receives
 * both calls and the flag and supplies the result. Because the flag is read again each time, two
 * calls in a row can go to different transports if the flag changes in between, and no state here
 * ties them together.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Infrastructure.gRPC;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;

namespace LorbeRel.Infrastructure.ThreatProtection.Clients
{
    public class UrlProtectionClient : IUrlProtectionClient
    {
        private readonly IUrlProtectionIpcClient _ipcClient;
        private readonly IUrlProtectionTcpClient _tcpClient;
        private readonly IGrpcFeatureFlag _grpcFlag;

        public UrlProtectionClient(
            IUrlProtectionIpcClient ipcClient,
            IUrlProtectionTcpClient tcpClient,
            IGrpcFeatureFlag grpcFlag)
        {
            _ipcClient = ipcClient;
            _tcpClient = tcpClient;
            _grpcFlag = grpcFlag;
        }

        /// <summary>
        /// IsStarted reads the flag on its own, so a check followed by Start may reach different
        /// transports if the flag changes between the two calls.
        /// </summary>
        public async Task<bool> IsStarted()
        {
            return await GrpcWithFallback.ExecuteAsync(
                () => _ipcClient.IsStarted(),
                () => _tcpClient.IsStarted(),
                await _grpcFlag.GetIsThreatProtectionIpcEnabled());
        }

        /// <summary>
        /// Unlike Stop, Start returns a bool, taken from whichever transport call runs.
        /// </summary>
        public async Task<bool> Start()
        {
            return await GrpcWithFallback.ExecuteAsync(
                () => _ipcClient.Start(),
                () => _tcpClient.Start(),
                await _grpcFlag.GetIsThreatProtectionIpcEnabled());
        }

        public async Task Stop()
        {
            await GrpcWithFallback.ExecuteAsync(
                () => _ipcClient.Stop(),
                () => _tcpClient.Stop(),
                await _grpcFlag.GetIsThreatProtectionIpcEnabled());
        }

        public async Task<IEnumerable<ReferrerModel>> GetReferrers()
        {
            return await GrpcWithFallback.ExecuteAsync(
                () => _ipcClient.GetReferrers(),
                () => _tcpClient.GetReferrers(),
                await _grpcFlag.GetIsThreatProtectionIpcEnabled());
        }

        /// <summary>
        /// referrerId is passed unchanged; nothing here checks it, so an unknown id gets whatever
        /// the transport returns for it.
        /// </summary>
        public async Task<IEnumerable<ReferrerInfo>> GetReferrerDetails(int referrerId)
        {
            return await GrpcWithFallback.ExecuteAsync(
                () => _ipcClient.GetReferrerDetails(referrerId),
                () => _tcpClient.GetReferrerDetails(referrerId),
                await _grpcFlag.GetIsThreatProtectionIpcEnabled());
        }

        public async Task<IEnumerable<UrlCategory>> GetUrlCategories()
        {
            return await GrpcWithFallback.ExecuteAsync(
                () => _ipcClient.GetUrlCategories(),
                () => _tcpClient.GetUrlCategories(),
                await _grpcFlag.GetIsThreatProtectionIpcEnabled());
        }

        /// <summary>
        /// categoryId and enabled are captured by both lambdas, so the same values go to whichever
        /// transport the helper calls.
        /// </summary>
        public async Task SetUrlCategoryEnabled(int categoryId, bool enabled)
        {
            await GrpcWithFallback.ExecuteAsync(
                () => _ipcClient.SetUrlCategoryEnabled(categoryId, enabled),
                () => _tcpClient.SetUrlCategoryEnabled(categoryId, enabled),
                await _grpcFlag.GetIsThreatProtectionIpcEnabled());
        }

        /// <summary>
        /// Targets one urlId under referrerId; SetAllTrackersAllowedState below takes no urlId and
        /// so works at referrer level.
        /// </summary>
        public async Task SetTrackerAllowedState(int referrerId, int urlId, bool isAllowed)
        {
            await GrpcWithFallback.ExecuteAsync(
                () => _ipcClient.SetTrackerAllowedState(referrerId, urlId, isAllowed),
                () => _tcpClient.SetTrackerAllowedState(referrerId, urlId, isAllowed),
                await _grpcFlag.GetIsThreatProtectionIpcEnabled());
        }

        public async Task SetAllTrackersAllowedState(int referrerId, bool isAllowed)
        {
            await GrpcWithFallback.ExecuteAsync(
                () => _ipcClient.SetAllTrackersAllowedState(referrerId, isAllowed),
                () => _tcpClient.SetAllTrackersAllowedState(referrerId, isAllowed),
                await _grpcFlag.GetIsThreatProtectionIpcEnabled());
        }

        /// <summary>
        /// Takes the same referrerId as the tracker-level setters above but is a separate call, so
        /// it does not go through either of them.
        /// </summary>
        public async Task SetReferrerAllowedState(int referrerId, bool isAllowed)
        {
            await GrpcWithFallback.ExecuteAsync(
                () => _ipcClient.SetReferrerAllowedState(referrerId, isAllowed),
                () => _tcpClient.SetReferrerAllowedState(referrerId, isAllowed),
                await _grpcFlag.GetIsThreatProtectionIpcEnabled());
        }

        /// <summary>
        /// Removes history for one referrerId, while ClearHistory below takes no arguments and
        /// ClearStats is a separate call, so a caller who wants history and stats both reset must
        /// make both calls.
        /// </summary>
        public async Task RemoveFromHistory(int referrerId)
        {
            await GrpcWithFallback.ExecuteAsync(
                () => _ipcClient.RemoveFromHistory(referrerId),
                () => _tcpClient.RemoveFromHistory(referrerId),
                await _grpcFlag.GetIsThreatProtectionIpcEnabled());
        }

        public async Task ClearHistory()
        {
            await GrpcWithFallback.ExecuteAsync(
                () => _ipcClient.ClearHistory(),
                () => _tcpClient.ClearHistory(),
                await _grpcFlag.GetIsThreatProtectionIpcEnabled());
        }

        public async Task ClearStats()
        {
            await GrpcWithFallback.ExecuteAsync(
                () => _ipcClient.ClearStats(),
                () => _tcpClient.ClearStats(),
                await _grpcFlag.GetIsThreatProtectionIpcEnabled());
        }

    }
}
