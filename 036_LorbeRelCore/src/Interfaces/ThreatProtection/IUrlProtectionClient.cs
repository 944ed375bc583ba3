/*
 * URL protection contract addressed by integer ids. It covers start, stop and status, referrers
 * and their details, and URL categories. It sets allow states for one tracker, all trackers of a
 * referrer, or the referrer itself, and it clears history and stats or removes one referrer.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    public interface IUrlProtectionClient
    {
        Task<bool> IsStarted();
        Task<bool> Start();
        Task Stop();
        Task<IEnumerable<ReferrerInfo>> GetReferrerDetails(int refererId);
        Task<IEnumerable<ReferrerModel>> GetReferrers();
        Task<IEnumerable<UrlCategory>> GetUrlCategories();
        Task SetUrlCategoryEnabled(int categoryId, bool enabled);
        /// <summary>
        /// A single tracker is addressed by its referrer id together with its url id.
        /// </summary>
        Task SetTrackerAllowedState(int referrerId, int urlId, bool isAllowed);
        Task SetAllTrackersAllowedState(int referrerId, bool isAllowed);
        Task SetReferrerAllowedState(int referrerId, bool isAllowed);
        Task ClearHistory();
        Task ClearStats();
        Task RemoveFromHistory(int referrerId);
    }
}
