/*
 * URL protection contract working on Referrer and DetectedUrl objects rather than ids. It covers
 * start, stop and status, and threat and URL categories. It lists referrers and fills a given
 * referrer with its detected URLs. It allowlists one URL or all trackers, allows or blocks
 * referrers, and clears history, stats or one referrer.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    public interface IUrlProtectionService
    {
        Task<bool> IsStarted();
        Task<bool> Start();
        Task Stop();
        Task<ThreatCategory[]> GetThreatCategories();
        Task SetUrlCategoryEnabled(int categoryId, bool enabled);
        Task<IEnumerable<Referrer>> GetReferrers();
        Task FillWithDetectedUrls(Referrer referrer);
        Task SetAllowlistedState(DetectedUrl detectedUrl, bool isAllowlisted);
        Task SetAllTrackersState(Referrer referrer, bool isAllowlisted);
        Task AllowReferrer(Referrer referrer);
        Task BlockReferrer(Referrer referrer);
        Task ClearHistory();
        Task ClearStats();
        Task RemoveReferrerFromHistory(Referrer referrer);
    }
}
