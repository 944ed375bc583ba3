using System.Collections.Generic;
using System.Threading.Tasks;
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    /// <summary>
    /// Web protection in the threat protection service: its categories, and the referrers (sites)
    /// with the trackers blocked or allowed on them.
    /// </summary>
    public interface IWebProtectionService
    {
        Task<bool> IsStarted();
        Task<bool> Start();
        Task Stop();
        Task<ThreatCategory[]> GetThreatCategories();
        Task SetCategoryEnabled(int categoryId, bool enabled);
        Task<IEnumerable<Referrer>> GetReferrers();
        Task<bool> WasReferrersListUpdated();
        Task FillWithDetectedUrls(Referrer referrer);
        Task SetAllowlistedState(DetectedUrl detectedUrl, bool isAllowlisted);
        Task SetAllTrackersState(Referrer referrer, bool isAllowlisted);
        Task AllowReferrer(int referrerId);
        Task BlockReferrer(int referrerId);
        Task RemoveReferrerFromHistory(int referrerId);
        Task ClearStats();
        Task<string> GetLibmanglerVersion();
        Task SetLanguage(string culture);
    }
}
