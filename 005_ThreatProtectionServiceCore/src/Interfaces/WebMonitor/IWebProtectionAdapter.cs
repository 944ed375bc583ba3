using System;
using ThreatProtection.Contracts.WebMonitor;
using ThreatProtection.Contracts.WebProtection;
using ThreatProtectionService.Core.Models.WebMonitor;
using ThreatProtectionService.Core.Models.WebProtection;

using WebProtectionCount = ThreatProtectionService.Core.Models.WebProtection.Count;

namespace ThreatProtectionService.Core.Interfaces.WebMonitor
{
    /// <summary>
    /// Contract over the web protection engine. It covers lifecycle, configuration, categories,
    /// per-referrer filters, statistics and history, and every member is synchronous.
    /// </summary>
    public interface IWebProtectionAdapter
    {
        /// <summary>
        /// Start, Stop, Shutdown and Init are declared apart from one another. Their required call
        /// order is left to the implementation.
        /// </summary>
        void Start();
        void Stop();
        void Shutdown();
        void Init();
        /// <summary>
        /// The token, feature config, language and endpoint are passed as raw strings. Their format
        /// is not checked at this level.
        /// </summary>
        void SetToken(string token);
        void SetFeatureConfig(string config);
        void SetLanguage(string language);
        void SetEndpoint(string apiEndpoint);
        WebProtectionCount GetStatsCounters(ManglerCategory[] categories);
        WebProtectionDailySummary[] GetDailySummaries(DateTime from, DateTime to);
        WebCategory[] GetCategories();
        void SetCategoryEnable(ManglerCategory category, bool enabled);

        /// <summary>
        /// This function sets whether a specific referrer's specific URL are ignored.
        /// If the call is so that a referrer's url is ignored, all subsequent selected or ignored URLs will
        /// be marked as ignored (as the url that was ignored first has highest priority).
        /// If the call is so that a referrer's url is selected, the referrer root domain will also be marked as not ignored.
        /// </summary>
        void SetReferrerUrlFilter(int referrerId, int urlId, ReferrerFilterState state);
        /// <summary>
        /// This takes a bool, where SetReferrerUrlFilter takes a ReferrerFilterState. The two
        /// overloads can therefore express different sets of states.
        /// </summary>
        void SetMultipleCategoriesReferrerUrlFilter(int referrerId, int urlId, ManglerCategory[] categories, bool enabled);

        /// <summary>
        /// This function sets whether the given referrer's root domain and all the subdomains' URLs
        /// are ignored. A side effect is that all previously set filters are reset.
        /// </summary>
        void SetReferrerAllUrlsFilter(int referrerId, ReferrerFilterState state);
        /// <summary>
        /// This sets the filter for the referrer itself. By the note above,
        /// SetReferrerAllUrlsFilter also resets the referrer's earlier filters.
        /// </summary>
        void SetReferrerFilter(int referrerId, ReferrerFilterState state);
        void SetMultipleCategoriesReferrerFilter(int referrerId, ManglerCategory[] categories, bool enabled);
        void ClearFilters();
        /// <summary>
        /// Overload of ClearFilters that clears only one referrer's filters. The parameterless form
        /// takes no id.
        /// </summary>
        void ClearFilters(int referrerId);
        void ClearFiltersByCategories(int referrerId, ManglerCategory[] categories);
        void ClearBlockedAttempts();
        void ClearBlockedAttemptsByCategories(ManglerCategory[] categories);
        void ClearStats();
        void ClearStats(int referrerId);
        void ClearCategoriesStats(int referrerId, ManglerCategory[] categories);
        /// <summary>
        /// daysToKeep is the retention window measured in days.
        /// </summary>
        void ClearTTLHistory(int daysToKeep);
        string Version();
        void ToggleDeveloperEvents(bool enable);
        void ToggleExtendedErrorLogging(bool enable);
        /// <summary>
        /// Takes no callback argument, so the callback to register is chosen inside the
        /// implementation.
        /// </summary>
        void SetRenewTokenCallback();
        void EnableTokenSelfHealing();
        int[] GetCategoryIds(ManglerCategory[] categories);
        bool StatsHaveChanged(ManglerCategory[] categories);
        Referrer[] GetReferrersList(ManglerCategory[] categories);
        ReferrerInfo[] GetReferrer(int referrerId);
        void UpdateCategoryMapping(WebCategory[] categories);
    }
}
