using System;
using ThreatProtection.Contracts.WebMonitor;
using ThreatProtection.Contracts.WebProtection;
using ThreatProtectionService.Core.Models.WebMonitor;

namespace ThreatProtectionService.Core.Interfaces.WebMonitor
{
    /// <summary>
    /// Contract for reading the sites that led to blocked threats, filtered by a start date and by
    /// category. Only the signatures are fixed here, so empty or null category arrays behave as
    /// each implementation decides.
    /// </summary>
    public interface IReferrersProvider
    {
        /// <summary>
        /// Fetches a list of referrers added after the given date.
        /// </summary>
        /// <param name="startDate">Start date.</param>
        /// <param name="categories">Categories to filter by.</param>
        /// <returns>List of referrers.</returns>
        Referrer[] GetReferrers(DateTime startDate, params ManglerCategory[] categories);

        /// <summary>
        /// Fetches at most N referrers added after the given date within the specified categories.
        /// </summary>
        /// <param name="startDate">Start date.</param>
        /// <param name="take">Maximum number of referrers to return.</param>
        /// <param name="categories">Categories to filter by.</param>
        /// <returns>List of referrers.</returns>
        Referrer[] GetReferrersLimited(DateTime startDate, int take, ManglerCategory[] categories);

        /// <summary>
        /// Fetches information about the given referrer added after the given date.
        /// </summary>
        /// <param name="refId">Referrer's global identifier.</param>
        /// <param name="startDate">Start date.</param>
        /// <param name="categories">Categories to only include in result.</param>
        ReferrerInfo[] GetReferrerInfo(int refId, DateTime startDate, params ManglerCategory[] categories);
    }
}
