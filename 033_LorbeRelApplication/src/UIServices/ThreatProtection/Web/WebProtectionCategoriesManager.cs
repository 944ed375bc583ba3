/*
 * Fetches the web protection threat categories from the service and, on every fetch, reconciles
 * them with feature flags and saved first-time-use settings before returning them. A feature-gated
 * category is relabelled Invalid when its feature is off, which hides it from callers and lets a
 * final pass switch it off in the service. When a feature is on, a settings flag decides whether
 * to enable the category once. A change in the number of visible categories publishes
 * WebProtectionSettingsChanged, as does every toggle, and toggles also report analytics in the
 * background. Because GetCategories drives the sync, each query method here carries these side
 * effects.
 */
namespace LorbeRel.Application.UIServices.ThreatProtection.Web
{
    using System.Linq;
    using System.Threading.Tasks;
    using LorbeRel.Core.Enums;
    using LorbeRel.Core.Interfaces;
    using LorbeRel.Core.Interfaces.Analytics;
    using LorbeRel.Core.Interfaces.FeatureConfig;
    using LorbeRel.Core.Interfaces.Settings;
    using LorbeRel.Core.Interfaces.ThreatProtection;
    using LorbeRel.Core.Messages.ThreatProtection;
    using LorbeRel.Core.Models.Notifications;
    using LorbeRel.Core.Models.ThreatProtection;
    using LorbeRel.Shared;

    public class WebProtectionCategoriesManager : IWebProtectionCategoriesManager
    {
        private readonly IWebProtectionService _webProtectionService;
        private readonly IThreatProtectionFeatureConfig _tpFeatureConfig;
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly IEventFacade _eventFacade;
        private readonly IThreatProtectionAnalytics _analytics;
        private readonly IThreatProtectionAnalyticsSettingsManager _tpAnalyticsSettingsManager;

        /// <summary>
        /// Visible-category count from the previous sync; it starts at 0, so the first sync that
        /// finds any visible category publishes a settings-changed event.
        /// </summary>
        private int _availableCategoriesCount;

        public WebProtectionCategoriesManager(
            IWebProtectionService webProtectionService,
            IThreatProtectionFeatureConfig tpFeatureConfig,
            IAppSettingsManager appSettingsManager,
            IEventFacade eventFacade,
            IThreatProtectionAnalytics analytics,
            IThreatProtectionAnalyticsSettingsManager tpAnalyticsSettingsManager)
        {
            _webProtectionService = webProtectionService;
            _tpFeatureConfig = tpFeatureConfig;
            _appSettingsManager = appSettingsManager;
            _eventFacade = eventFacade;
            _analytics = analytics;
            _tpAnalyticsSettingsManager = tpAnalyticsSettingsManager;
        }

        /// <summary>
        /// Runs the same fetch and sync as GetCategories but discards the list, for callers that
        /// need only the side effects.
        /// </summary>
        public async Task RefreshCategoriesAvailability()
        {
            await GetAndSyncCategories();
        }

        public async Task<ThreatCategory[]> GetCategories()
        {
            return await GetAndSyncCategories();
        }

        private async Task<ThreatCategory[]> GetAndSyncCategories()
        {
            // The category objects in this array are changed in place by the sync steps before the
            // filter below runs.
            var categoriesList = await _webProtectionService.GetThreatCategories();

            await SyncCategoriesAvailability(categoriesList);

            // Categories marked Invalid by the sync steps are filtered out of what callers receive.
            return categoriesList.Where(category => category.Category != BlockableCategory.Invalid).ToArray();
        }

        private async Task SyncCategoriesAvailability(ThreatCategory[] categoriesList)
        {
            // Order matters: each feature check must relabel its category before
            // DisableUnsupportedCategories looks for Invalid ones, and the count is taken after
            // all relabelling. Example: six categories with scam detection turned off leave five
            // visible; if the last sync saw six, the count updates and an event is published.
            CheckTrackingUrlsFirstTimeUse(categoriesList);
            await SyncPreemptiveScanAvailability(categoriesList);
            await SyncCookiesConsentHiderAvailability(categoriesList);
            await SyncScamDetectionAvailability(categoriesList);
            await SyncTLSNotificationsAvailability(categoriesList);

            DisableUnsupportedCategories(categoriesList);

            // The count covers only visible categories, so Invalid relabelling also changes it and
            // publishes an event.
            var visibleCategoriesCount = categoriesList.Count(category => category.Category != BlockableCategory.Invalid);
            if (visibleCategoriesCount != _availableCategoriesCount)
            {
                _availableCategoriesCount = visibleCategoriesCount;

                await _eventFacade.PublishOnUIThreadAsync(new WebProtectionSettingsChanged());
            }
        }

        /// <summary>
        /// Searches only the visible categories, so an unknown id, or one hidden by a feature flag,
        /// yields a new category marked Invalid with default fields, never null.
        /// </summary>
        public async Task<ThreatCategory> GetCategoryById(int categoryId)
        {       
            var categories = await GetCategories();

            foreach (var category in categories)
            {
                if (category.Id == categoryId)
                {
                    return category;
                }
            }

            return new ThreatCategory { Category = BlockableCategory.Invalid };
        }

        public async Task ToggleCategory(int categoryId, bool enabled)
        {
            // The service update finishes before the event, so UI handlers that read categories
            // see the new state. The analytics step then starts without being awaited, and its
            // category lookup runs another full sync.
            await _webProtectionService.SetCategoryEnabled(categoryId, enabled);

            await _eventFacade.PublishOnUIThreadAsync(new WebProtectionSettingsChanged());

            SetAnalyticsContext(categoryId, enabled).SafeIgnore();
        }

        public async Task TurnOnCategories()
        {
            // Each disabled category except the cookie consent hider goes through ToggleCategory,
            // so one event and one analytics report are produced for every category turned on.
            var categories = await GetCategories();

            foreach (var category in categories)
            {
                if (category.Enabled != true && category.Category != BlockableCategory.CookiesConsentHider)
                {
                    await ToggleCategory(category.Id, true);
                }
            }
        }

        public async Task<bool> AreAllCategoriesEnabled(bool useIgnoreList = false)
        {
            // With useIgnoreList the consent hider's state is disregarded; without it every
            // visible category must be enabled. An empty list yields true either way.
            var ignoredCategories = new[] { BlockableCategory.CookiesConsentHider };

            var categories = await GetCategories();

            if (!useIgnoreList)
            {
                return categories.All(category => category.Enabled);
            }

            return !categories.Any(category =>
                category.Enabled != true
                && !ignoredCategories.Contains(category.Category));
        }

        public async Task<bool> AreAnyCategoriesEnabled()
        {
            var categories = await GetCategories();

            // An empty list yields false.
            return categories.Any(category => category.Enabled == true);
        }

        /// <summary>
        /// Runs regardless of feature flags: while the saved flag is false, the tracking URLs
        /// category is enabled without waiting and the flag is saved as true, so this happens once
        /// per settings store. The Enabled value in the current array is not updated by that call.
        /// </summary>
        private void CheckTrackingUrlsFirstTimeUse(ThreatCategory[] categories)
        {
            var urlsCategory = categories.FirstOrDefault(x => x.Category == BlockableCategory.TrackingUrls);

            if (urlsCategory == null)
            {
                return;
            }

            if (_appSettingsManager.Get().TrackingUrlsEnabledOnFirstTimeTPUse == false)
            {
                _webProtectionService.SetCategoryEnabled(urlsCategory.Id, true)
                    .SafeIgnore();

                _appSettingsManager.Save(l => l.TrackingUrlsEnabledOnFirstTimeTPUse = true);
            }
        }

        /// <summary>
        /// Hides the scam detection category when its feature is off and turns it on when the saved
        /// first-time flag allows it.
        /// </summary>
        private async Task SyncScamDetectionAvailability(ThreatCategory[] categories)
        {
            var scamDetection = categories.FirstOrDefault(x => x.Category == BlockableCategory.ScamDetection);

            if (scamDetection == null)
            {
                return;
            }

            var scamDetectionEnabled = await _tpFeatureConfig.IsScamDetectionEnabled();
            var wasScamDetectionUsedBeforeDisabled = _appSettingsManager.Get().ScamDetectionEnabledOnFirstTimeUse;
            var isUsed = scamDetection.Enabled;

            // Feature off: the category is hidden, and if it was on, the flag resets to false.
            // Feature back on: a false flag makes the service enable the category and sets the
            // flag to true. Example: enabled, feature switched off, so flag false and category
            // hidden; feature on again, so re-enabled. If the category was off when hidden, a true
            // flag stays and it is not re-enabled.
            if (scamDetectionEnabled == false)
            {
                scamDetection.Category = BlockableCategory.Invalid;

                if (isUsed)
                {
                    _appSettingsManager.Save(l => l.ScamDetectionEnabledOnFirstTimeUse = false);
                }
            }
            else
            {
                if (wasScamDetectionUsedBeforeDisabled == false)
                {
                    _webProtectionService.SetCategoryEnabled(scamDetection.Id, true).SafeIgnore();
                    _appSettingsManager.Save(l => l.ScamDetectionEnabledOnFirstTimeUse = true);
                }
            }
        }

        /// <summary>
        /// Follows the same rule as scam detection, so on first use with the feature on, preemptive
        /// scan is switched on by default.
        /// </summary>
        private async Task SyncPreemptiveScanAvailability(ThreatCategory[] categories)
        {
            var preemptiveScan = categories.FirstOrDefault(x => x.Category == BlockableCategory.PreemptiveScan);

            if (preemptiveScan == null)
            {
                return;
            }

            var preemptiveScanEnabled = await _tpFeatureConfig.IsPreemptiveScanEnabled();
            var preemptiveScanEnabledBefore = _appSettingsManager.Get().PreemptiveScanEnabledOnFirstTimeUse;
            var preemptiveScanIsEnabled = preemptiveScan.Enabled;

            if (preemptiveScanEnabled == false)
            {
                preemptiveScan.Category = BlockableCategory.Invalid;

                if (preemptiveScanIsEnabled)
                {
                    _appSettingsManager.Save(l => l.PreemptiveScanEnabledOnFirstTimeUse = false);
                }
            }
            else
            {
                if (preemptiveScanEnabledBefore == false)
                {
                    _webProtectionService.SetCategoryEnabled(preemptiveScan.Id, true).SafeIgnore();
                    _appSettingsManager.Save(l => l.PreemptiveScanEnabledOnFirstTimeUse = true);
                }
            }
        }

        /// <summary>
        /// Applies the same rule again to the TLS warning category.
        /// </summary>
        private async Task SyncTLSNotificationsAvailability(ThreatCategory[] categories)
        {
            var tlsNotifications = categories.FirstOrDefault(x => x.Category == BlockableCategory.TlsWarning);

            if (tlsNotifications == null)
            {
                return;
            }

            var tlsWarningEnabled = await _tpFeatureConfig.IsTLSNotificationsEnabled();
            var tlsWarningEnabledBefore = _appSettingsManager.Get().TLSNotificationsEnabledOnFirstTimeUse;
            var tlsWarningIsEnabled = tlsNotifications.Enabled;

            if (tlsWarningEnabled == false)
            {
                tlsNotifications.Category = BlockableCategory.Invalid;

                if (tlsWarningIsEnabled)
                {
                    _appSettingsManager.Save(l => l.TLSNotificationsEnabledOnFirstTimeUse = false);
                }
            }
            else
            {
                if (tlsWarningEnabledBefore == false)
                {
                    _webProtectionService.SetCategoryEnabled(tlsNotifications.Id, true).SafeIgnore();
                    _appSettingsManager.Save(l => l.TLSNotificationsEnabledOnFirstTimeUse = true);
                }
            }
        }

        /// <summary>
        /// Uses the opposite default: the consent hider is never enabled on first use and is only
        /// restored if it was enabled when its feature was switched off.
        /// </summary>
        private async Task SyncCookiesConsentHiderAvailability(ThreatCategory[] categories)
        {
            var consentHider = categories.FirstOrDefault(x => x.Category == BlockableCategory.CookiesConsentHider);

            if (consentHider == null)
            {
                return;
            }

            var isConsentHiderGloballyEnabled = await _tpFeatureConfig.IsCookiesConsentHiderEnabled();
            var wasConsentHiderUsedBeforeDisabled = _appSettingsManager.Get().CookiesConsentHiderWasUsedBeforeDisabling;
            var isConsentHiderUsed = consentHider.Enabled;

            if (isConsentHiderGloballyEnabled == false)
            {
                consentHider.Category = BlockableCategory.Invalid;

                // Hiding the consent hider also clears its analytics context.
                _analytics.CookiesConsentHiderUnsetContext();

                if (isConsentHiderUsed)
                {
                    _appSettingsManager.Save(l => l.CookiesConsentHiderWasUsedBeforeDisabling = true);
                }
            }
            else
            {
                // Restoring clears the flag, so the re-enable happens once for each off-then-on
                // cycle of the feature.
                if (wasConsentHiderUsedBeforeDisabled)
                {
                    _webProtectionService.SetCategoryEnabled(consentHider.Id, true).SafeIgnore();
                    _appSettingsManager.Save(l => l.CookiesConsentHiderWasUsedBeforeDisabling = false);
                }
            }
        }

        /// <summary>
        /// Runs after all relabelling: each hidden category still enabled in the service is
        /// switched off without awaiting the call, and its Enabled field in the array keeps its old
        /// value.
        /// </summary>
        private void DisableUnsupportedCategories(ThreatCategory[] categories)
        {
            var unsupportedCategories = categories.Where(category =>
                category.Category == BlockableCategory.Invalid && category.Enabled == true).ToArray();

            if (unsupportedCategories.Length == 0)
            {
                return;
            }

            foreach (var category in unsupportedCategories)
            {
                _webProtectionService.SetCategoryEnabled(category.Id, false);
            }
        }

        private async Task SetAnalyticsContext(int categoryId, bool enabled)
        {
            // This lookup runs a full fetch and sync again; a hidden or unknown category comes
            // back as Invalid, matches no case below, and still reaches the analytics settings
            // manager.
            var category = await GetCategoryById(categoryId);

            switch (category.Category)
            {
                // Scam detection and TLS warning publish a generic toggle event, while the other
                // listed categories use dedicated analytics calls; unlisted categories such as
                // preemptive scan get no event here.
                case BlockableCategory.ScamDetection:
                    _eventFacade.Publish(new AnalyticsEvent(
                        UIAnalyticItemType.Toggle,
                        "scam_detection",
                        "web_protection",
                        enabled ? "on" : "off")).SafeIgnore();
                    break;
                case BlockableCategory.TlsWarning:
                    _eventFacade.Publish(new AnalyticsEvent(
                        UIAnalyticItemType.Toggle,
                        "unsecure_website_warning",
                        "web_protection",
                        enabled ? "on" : "off")).SafeIgnore();
                    break;
                case BlockableCategory.Ads:
                    _analytics.AdProtectionEnabled(enabled);
                    break;
                case BlockableCategory.Trackers:
                    _analytics.TrackersProtectionEnabled(enabled);
                    break;
                case BlockableCategory.WebMalware:
                    _analytics.WebMalwareProtectionEnabled(enabled);
                    break;
                case BlockableCategory.TrackingUrls:
                    _analytics.TrackingUrlsProtectionEnabled(enabled);
                    break;
                case BlockableCategory.CookiesConsentHider:
                    _analytics.CookiesConsentHiderEnabled(enabled);
                    break;
            }

            // Runs for every category, including those with no case in the switch.
            await _tpAnalyticsSettingsManager.SetAnalyticsBlockableCategory(category.Category, enabled);
        }
    }
}
