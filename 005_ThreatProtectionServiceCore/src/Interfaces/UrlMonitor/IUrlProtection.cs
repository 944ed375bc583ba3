/*
 * Declares the URL-monitoring contracts: a certificate store that can remove old certificates and
 * check whether its stored certificate is valid, and a protection service whose query and filter
 * members return or take the UrlMonitor models.
 */
namespace ThreatProtectionService.Core.Interfaces.UrlMonitor
{
    using ThreatProtectionService.Core.Models.UrlMonitor;
    using ThreatProtectionService.Core.Enums;
    using System;
    using System.Threading.Tasks;

    public interface ICertificateStore
    {
        void RemoveOldCertificates();

        bool StoredCertIsValid();
    }

    /// <summary>
    /// Extends IThreatProtectionService; Start here returns a Task, unlike the synchronous Start on
    /// IUrlProtectionAdapter.
    /// </summary>
    public interface IUrlProtection : IThreatProtectionService
    {
        Task Start();

        Referrer[] GetReferrers(DateTime sinceDateTime);

        ReferrerInfo[] GetReferrerInfo(int refId, DateTime sinceDateTime);

        UrlCategory[] GetCategories();

        void SetCategoryEnable(int categoryId, bool enabled);

        void SetReferrerUrlFilter(int referrerId, int urlId, ReferrerFilterState state);

        void SetReferrerAllUrlsFilter(int referrerId, ReferrerFilterState state);

        void SetReferrerFilter(int referrerId, ReferrerFilterState state);

        void ClearHistory();

        void ClearHistory(int referrerId);

        void ClearStats();

        string NsamwVersion();
    }
}
