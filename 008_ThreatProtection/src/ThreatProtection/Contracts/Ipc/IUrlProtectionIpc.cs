/*
 * Defines the asynchronous IPC calls for URL protection: starting and stopping it, reading its
 * state, referrers and categories, and changing filters, history and stats. Changing calls return
 * a CommandResponseDto, while queries return DTO arrays or a plain value.
 */
using System;
using System.Threading.Tasks;
using ThreatProtection.Contracts.Ipc.Models;

namespace ThreatProtection.Contracts.Ipc
{
    public interface IUrlProtectionIpc
    {
        Task<CommandResponseDto> Start();
        Task<CommandResponseDto> Stop();

        Task<bool> GetUrlProtectionState();

        Task<ReferrerDto[]> GetReferrers(DateTime timeFrom);
        Task<ReferrerInfoDto[]> GetReferrerInfo(int referrerId, DateTime from);

        Task<UrlCategoryDto[]> GetUrlCategories();

        Task<CommandResponseDto> SetUrlCategoryEnabled(int categoryId, bool enabled);
        /// <summary>
        /// Filters are set by integer ids at three scopes: one URL under a referrer, every URL of a
        /// referrer, or the referrer itself.
        /// </summary>
        Task<CommandResponseDto> SetReferrerUrlFilter(int referrerId, int urlId, FilterStateDto filter);
        Task<CommandResponseDto> SetReferrerAllUrlsFilter(int referrerId, FilterStateDto filter);
        Task<CommandResponseDto> SetReferrerFilter(int referrerId, FilterStateDto filter);
        Task<CommandResponseDto> RemoveFromHistory(int referrerId);
        Task<CommandResponseDto> ClearHistory();
        Task<CommandResponseDto> ClearStats();

        /// <summary>The web filter library's version.</summary>
        Task<string> GetLibmanglerVersion();
    }
}
