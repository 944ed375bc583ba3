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

    public class UrlProtectionService : IUrlProtectionService
    {
        private readonly IUrlProtectionClient _urlProtectionClient;

        public UrlProtectionService(IUrlProtectionClient urlProtectionClient)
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

            // Each category's description is resolved to an enum value several times per item, and
            // every resolution yields the same value.
            return categories.Select(l => new ThreatCategory
            {
                Id = l.Id,
                Title = l.Category.GetEnumValueByDescription<BlockableCategory, ThreatProtectionCategory>()
                    .GetTranslation(TranslationType.Title),
                TitleSettings = l.Category.GetEnumValueByDescription<BlockableCategory, ThreatProtectionCategory>()
                    .GetTranslation(TranslationType.TitleSettings),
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

            // Any filter state other than Allowlist counts as blocked. The result is lazy, so the
            // mapping runs again on every enumeration.
            return referrers.Select(item => new Referrer
            {
                Id = item.ReferrerId,
                Name = item.ReferrerName,
                IsBlocked = item.FilterState != FilterState.Allowlist,
                BlockedCount = item.BlockedCount,
                AllowedItemsCount = item.AllowedCount
            });
        }

        public async Task FillWithDetectedUrls(Referrer referrer)
        {
            await GetRefererDetailsAsync(referrer);
        }

        public async Task SetAllowlistedState(DetectedUrl? detectedUrl, bool isAllowlisted)
        {
            // A null URL is ignored silently rather than treated as an error.
            if (detectedUrl is null)
            {
                return;
            }

            await _urlProtectionClient.SetTrackerAllowedState(detectedUrl.ReferrerId, detectedUrl.Id, isAllowlisted);
        }

        public async Task SetAllTrackersState(Referrer referrer, bool isAllowlisted)
        {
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

        /// <summary>
        /// Existing trackers are cleared before the fresh details are added, so calling this again
        /// replaces the list instead of appending to it.
        /// </summary>
        private async Task GetRefererDetailsAsync(Referrer referrer)
        {
            var refererDetails = await _urlProtectionClient.GetReferrerDetails(referrer.Id);

            referrer.ClearTrackers();

            foreach (var groupedUrlsByCategory in refererDetails)
            {
                foreach (var url in groupedUrlsByCategory.Urls)
                {
                    var tracker = new DetectedUrl
                    {
                        Id = url.UrlId,
                        Url = url.Url,
                        IsAllowlisted = url.FilterState == FilterState.Allowlist,
                        ThreatCategory = groupedUrlsByCategory.Category.GetEnumValueByDescription<BlockableCategory, ThreatProtectionCategory>(),
                        ReferrerId = referrer.Id,
                        TimeStamp = url.Timestamp
                    };

                    referrer.AddTracker(tracker);
                }
            }

            // Deduplication runs after all categories are added, so duplicates that span
            // categories are caught too.
            referrer.RemoveAlreadyAllowedDuplications();
        }
    }
}
