/*
 * Declares a URL protection adapter contract with lifecycle calls, token and endpoint setters, and
 * the same referrer, category and filter members as IUrlProtection, plus per-referrer overloads
 * for clearing filters and stats.
 */
namespace ThreatProtectionService.Core.Interfaces.UrlMonitor
{
    using ThreatProtectionService.Core.Enums;
    using ThreatProtectionService.Core.Models.UrlMonitor;
    using System;

    public interface IUrlProtectionAdapter
    {
        void Start();

        void Stop();

        void Shutdown();

        void Init();

        void SetToken(string token);

        void SetEndpoint(string apiEndpoint);

        Referrer[] GetReferrers(DateTime sinceDateTime);

        ReferrerInfo[] GetReferrerInfo(int refId, DateTime sinceDateTime);

        UrlCategory[] GetCategories();

        void SetCategoryEnable(int categoryId, bool enabled);

        void SetReferrerUrlFilter(int referrerId, int urlId, ReferrerFilterState state);

        void SetReferrerAllUrlsFilter(int referrerId, ReferrerFilterState state);

        void SetReferrerFilter(int referrerId, ReferrerFilterState state);

        /// <summary>
        /// Each clear operation has a parameterless form and a form that takes a referrer id.
        /// </summary>
        void ClearFilters();

        void ClearFilters(int referrerId);

        void ClearStats();

        void ClearStats(int referrerId);

        string Version();
    }
}
