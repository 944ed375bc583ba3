using LorbeRel.Core.Models.ThreatProtection;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.ThreatProtection.Interfaces
{
    /// <summary>
    /// Interface for technology-agnostic IPC client
    /// </summary>
    public interface IUrlProtectionIpcClient
    {
        /// <summary>
        /// Checks whether url protection is started.
        /// </summary>
        /// <returns>Whether url protection is started.</returns>
        Task<bool> IsStarted();

        /// <summary>
        /// Starts url protection.
        /// </summary>
        /// <returns>Whether url protection started.</returns>
        Task<bool> Start();

        /// <summary>
        /// Stops url protection.
        /// </summary>
        /// <returns>Task</returns>
        Task Stop();

        /// <summary>
        /// Gets detailed information about referrer.
        /// </summary>
        /// <param name="refererId">Id of the referrer to get details from</param>
        /// <returns>Referrer details </returns>
        Task<IEnumerable<ReferrerInfo>> GetReferrerDetails(int refererId);

        /// <summary>
        /// Returns list of referrers.
        /// </summary>
        /// <returns>List of referrers.</returns>
        Task<IEnumerable<ReferrerModel>> GetReferrers();

        /// <summary>
        /// Returns list of URL categories.
        /// </summary>
        /// <returns>List of URL categories</returns>
        Task<IEnumerable<UrlCategory>> GetUrlCategories();

        /// <summary>
        /// Set url category enabled. <paramref name="enabled"/>=false if url category is disabled.
        /// </summary>
        /// <param name="categoryId">Category id to toggle</param>
        /// <param name="enabled">Is category enabled</param>
        /// <returns>Task</returns>
        Task SetUrlCategoryEnabled(int categoryId, bool enabled);

        /// <summary>
        /// Sets tracker allowed state. <paramref name="isAllowed"/>=false if tracker is allowed.
        /// </summary>
        /// <param name="referrerId">Referrer id</param>
        /// <param name="urlId">Url id</param>
        /// <param name="isAllowed">Is tracker allowed</param>
        /// <returns>Task</returns>
        Task SetTrackerAllowedState(int referrerId, int urlId, bool isAllowed);

        /// <summary>
        /// Sets allowed state for all trackers of referrer. <paramref name="isAllowed"/>=false if trackers are allowed.
        /// </summary>
        /// <param name="referrerId">Referrer id</param>
        /// <param name="isAllowed">Are trackers allowed</param>
        /// <returns>Task</returns>
        Task SetAllTrackersAllowedState(int referrerId, bool isAllowed);

        /// <summary>
        /// Sets allowed state for referrer. <paramref name="isAllowed"/>=false if referrer is allowed.
        /// </summary>
        /// <param name="referrerId">Referrer id</param>
        /// <param name="isAllowed">Is referer allowed</param>
        /// <returns>Task</returns>
        Task SetReferrerAllowedState(int referrerId, bool isAllowed);

        /// <summary>
        /// Clears all referrer trackers history.
        /// </summary>
        /// <returns>Task</returns>
        Task ClearHistory();

        /// <summary>
        /// Clears all referrer trackers stats. Resets <see cref="Core.Configuration.Settings.BlockedReferrersCount"/> and <see cref="Core.Configuration.Settings.BlockedTrackersCount"/> setting to zero.
        /// </summary>
        /// <returns>Task</returns>
        Task ClearStats();

        /// <summary>
        /// Remove referrer from history and reset referrer.
        /// </summary>
        /// <param name="referrerId">Referrer id</param>
        Task RemoveFromHistory(int referrerId);
    }
}
