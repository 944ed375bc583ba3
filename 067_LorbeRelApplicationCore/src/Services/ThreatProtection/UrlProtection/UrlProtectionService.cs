/*
 * Adapts the web protection client to the app's URL and web protection services. Most members
 * forward a single call. The rest map the client's categories, referrers and referrer details into
 * ThreatCategory, Referrer and DetectedUrl models, converting category strings with
 * GetEnumValueByDescription and translating titles. Its only state is the referrer snapshot that
 * WasReferrersListUpdated replaces on every call, so callers can poll for changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Attributes;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.Services.ThreatProtection.UrlProtection
{
    // Found before 067's same-named TranslationKeysExtensions, so GetValue and GetTranslation bind to 036's.
    using LorbeRel.Core.Extensions;

    // the current IWebProtectionService is served by this class (the registrations' web
    // protection client is the IUrlProtectionClient it calls).
    public class UrlProtectionService : IUrlProtectionService, IWebProtectionService
    {
        /// <summary>
        /// The only dependency; every member reaches the service through this client.
        /// </summary>
        private readonly IWebProtectionClient _urlProtectionClient;

        public UrlProtectionService(IWebProtectionClient urlProtectionClient)
        {
            _urlProtectionClient = urlProtectionClient;
        }

        public async Task<bool> IsStarted()
        {
            return await _urlProtectionClient.IsStarted();
        }

        public async Task<bool> Start()
        {
            return await _urlProtectionClient.Start();
        }

        public async Task Stop()
        {
            await _urlProtectionClient.Stop();
        }

        public async Task<ThreatCategory[]> GetThreatCategories()
        {
            var categories = await _urlProtectionClient.GetUrlCategories();

            // The same description lookup is repeated for titles, description, Category and
            // CategoryArea. CanBeEnabled is always true, and CategoryArea is Other only when the
            // looked-up value converts to the int -1, otherwise Category.
            return categories.Select(l => new ThreatCategory
            {
                Id = l.Id,
                Title = l.Category.GetEnumValueByDescription<BlockableCategory, ThreatProtectionCategory>()
                    .GetTranslation(BlockableProtectionCategoryTextType.Title),
                TitleSettings = l.Category.GetEnumValueByDescription<BlockableCategory, ThreatProtectionCategory>()
                    .GetTranslation(BlockableProtectionCategoryTextType.TitleSettings),
                Description = l.Category.GetEnumValueByDescription<BlockableCategory, ThreatProtectionCategory>().GetTranslation(),
                Enabled = l.Enabled,
                CanBeEnabled = true,
                Category = l.Category.GetEnumValueByDescription<BlockableCategory, ThreatProtectionCategory>(),
                CategoryArea = (int)l.Category.GetEnumValueByDescription<BlockableCategory, ThreatProtectionCategory>() is -1
                    ? BlockableCategoryArea.Other
                    : BlockableCategoryArea.Category
            }).ToArray();
        }

        public async Task SetUrlCategoryEnabled(int categoryId, bool enabled)
        {
            await _urlProtectionClient.SetUrlCategoryEnabled(categoryId, enabled);
        }

        public async Task<IEnumerable<Referrer>> GetReferrers()
        {
            var referrers = await _urlProtectionClient.GetReferrers();

            // Any filter state other than Allowed (the pipe's) or Allowlist counts as blocked. The
            // result is lazy, so the mapping runs again on every enumeration.
            return referrers.Select(item => new Referrer
            {
                Id = item.ReferrerId,
                Name = item.ReferrerName,
                IsBlocked = item.FilterState is not (FilterState.Allowed or FilterState.Allowlist),
                BlockedCount = item.BlockedCount,
                AllowedItemsCount = item.AllowedCount
            });
        }

        /// <summary>
        /// Changes the referrer passed in by rebuilding its trackers; nothing is returned.
        /// </summary>
        public async Task FillWithDetectedUrls(Referrer referrer)
        {
            await GetRefererDetailsAsync(referrer);
        }

        public async Task SetAllowlistedState(DetectedUrl? detectedUrl, bool isAllowlisted)
        {
            // A null URL is ignored without calling the client.
            if (detectedUrl is null)
            {
                return;
            }

            // Sends both the referrer id and the URL id, which GetRefererDetailsAsync sets on
            // every DetectedUrl it builds.
            await _urlProtectionClient.SetTrackerAllowedState(detectedUrl.ReferrerId, detectedUrl.Id, isAllowlisted);
        }

        public async Task SetAllTrackersState(Referrer referrer, bool isAllowlisted)
        {
            // Sets one allowed state for every tracker of the referrer in a single call.
            await _urlProtectionClient.SetAllTrackersAllowedState(referrer.Id, isAllowlisted);
        }

        public async Task AllowReferrer(Referrer referrer)
        {
            await _urlProtectionClient.SetReferrerAllowedState(referrer.Id, true);
        }

        public async Task BlockReferrer(Referrer referrer)
        {
            await _urlProtectionClient.SetReferrerAllowedState(referrer.Id, false);
        }

        public async Task ClearHistory()
        {
            await _urlProtectionClient.ClearHistory();
        }
        
        public async Task ClearStats()
        {
            await _urlProtectionClient.ClearStats();
        }

        public async Task RemoveReferrerFromHistory(Referrer referrer)
        {
            await _urlProtectionClient.RemoveFromHistory(referrer.Id);
        }

        // the members of the current IWebProtectionService this older service lacked.
        private (int Id, FilterState State, int Blocked, int Allowed, int StatsBlocked, DateTimeOffset Time)[]? _lastReferrersState;

        /// <summary>
        /// The id-based overloads forward to the same client calls as the Referrer-based members
        /// above, so either form has the same effect.
        /// </summary>
        public Task SetCategoryEnabled(int categoryId, bool enabled) => SetUrlCategoryEnabled(categoryId, enabled);

        public Task AllowReferrer(int referrerId) => _urlProtectionClient.SetReferrerAllowedState(referrerId, true);

        public Task BlockReferrer(int referrerId) => _urlProtectionClient.SetReferrerAllowedState(referrerId, false);

        public Task RemoveReferrerFromHistory(int referrerId) => _urlProtectionClient.RemoveFromHistory(referrerId);

        /// <summary>
        /// The service's pipe has no "changed" query, so the referrers it reports (ids, filters,
        /// counts, last seen) are compared with those of the previous call; the first call counts
        /// as updated.
        /// </summary>
        public async Task<bool> WasReferrersListUpdated()
        {
            // ToArray takes a concrete snapshot that can be kept and compared on the next call.
            var state = (await _urlProtectionClient.GetReferrers())
                .Select(r => (r.ReferrerId, r.FilterState, r.BlockedCount, r.AllowedCount, r.StatsBlockCount, r.Timestamp))
                .ToArray();
            // Tuples compare field by field and in order, so a reordered list also counts as
            // updated. The snapshot is replaced even when nothing changed.
            var updated = _lastReferrersState is null || !state.SequenceEqual(_lastReferrersState);
            _lastReferrersState = state;
            return updated;
        }

        /// <summary>
        /// The web filter library's version, as the service's URL protection pipe reports it.
        /// </summary>
        public Task<string> GetLibmanglerVersion() => _urlProtectionClient.GetLibmanglerVersion();

        /// <summary>
        /// The service's URL protection pipe takes no language, so nothing is sent.
        /// </summary>
        public Task SetLanguage(string culture) => Task.CompletedTask;

        /// <summary>
        /// Rebuilds the referrer's tracker list in place: the list is cleared, filled from every
        /// URL of every category group, then the referrer removes its duplicates.
        /// </summary>
        private async Task GetRefererDetailsAsync(Referrer referrer)
        {
            var refererDetails = await _urlProtectionClient.GetReferrerDetails(referrer.Id);

            referrer.ClearTrackers();

            foreach (var groupedUrlsByCategory in refererDetails)
            {
                foreach (var url in groupedUrlsByCategory.Urls)
                {
                    // Allowed or Allowlist marks the URL as allowlisted, the mirror of the blocked
                    // test in GetReferrers; each tracker takes its group's category.
                    var tracker = new DetectedUrl
                    {
                        Id = url.UrlId,
                        Url = url.Url,
                        IsAllowlisted = url.FilterState is FilterState.Allowed or FilterState.Allowlist,
                        ThreatCategory = groupedUrlsByCategory.Category.GetEnumValueByDescription<BlockableCategory, ThreatProtectionCategory>(),
                        ReferrerId = referrer.Id,
                        TimeStamp = url.Timestamp
                    };

                    referrer.AddTracker(tracker);
                }
            }

            // Called once, after every group has been added; what counts as a duplicate is decided
            // inside Referrer.
            referrer.RemoveAlreadyAllowedDuplications();
        }
    }
}
