/*
 * Implements the core IWebProtectionClient by forwarding every call, with its arguments unchanged,
 * to the injected IWebProtectionIpcClient. That client's task is returned as it is. The core thus
 * depends only on this interface, while the IPC client makes the service calls and maps the
 * models.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;

namespace LorbeRel.Infrastructure.ThreatProtection.Clients
{
    /// <summary>
    /// Web protection requests, each passed to the web protection IPC client.
    /// </summary>
    public class WebProtectionClient : IWebProtectionClient
    {
        /// <summary>
        /// The only state held; there is no caching, so each call goes straight to the IPC client.
        /// </summary>
        private readonly IWebProtectionIpcClient _ipcClient;

        public WebProtectionClient(IWebProtectionIpcClient ipcClient)
        {
            _ipcClient = ipcClient;
        }

        public Task<bool> IsStarted() => _ipcClient.IsStarted();

        /// <summary>
        /// Returns the IPC client's success flag; a failed start is logged there, not here.
        /// </summary>
        public Task<bool> Start() => _ipcClient.Start();

        public Task Stop() => _ipcClient.Stop();

        public Task<IEnumerable<ReferrerInfo>> GetReferrerDetails(int refererId) => _ipcClient.GetReferrerDetails(refererId);

        public Task<IEnumerable<ReferrerModel>> GetReferrers() => _ipcClient.GetReferrers();

        public Task<IEnumerable<UrlCategory>> GetUrlCategories() => _ipcClient.GetUrlCategories();

        public Task SetUrlCategoryEnabled(int categoryId, bool enabled) => _ipcClient.SetUrlCategoryEnabled(categoryId, enabled);

        /// <summary>
        /// Allowed flags pass through as bools; the IPC client turns them into filter states.
        /// </summary>
        public Task SetTrackerAllowedState(int referrerId, int urlId, bool isAllowed) => _ipcClient.SetTrackerAllowedState(referrerId, urlId, isAllowed);

        public Task SetAllTrackersAllowedState(int referrerId, bool isAllowed) => _ipcClient.SetAllTrackersAllowedState(referrerId, isAllowed);

        public Task SetReferrerAllowedState(int referrerId, bool isAllowed) => _ipcClient.SetReferrerAllowedState(referrerId, isAllowed);

        public Task ClearHistory() => _ipcClient.ClearHistory();

        public Task ClearStats() => _ipcClient.ClearStats();

        public Task RemoveFromHistory(int referrerId) => _ipcClient.RemoveFromHistory(referrerId);

        public Task<string> GetLibmanglerVersion() => _ipcClient.GetLibmanglerVersion();
    }
}
