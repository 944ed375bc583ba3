/*
 * Builds the list of protection categories for the user by merging the URL categories reported by
 * the URL protection service with two antivirus categories built here, and applies on/off changes
 * to the right backend. GetThreatCategoriesAsync is the main read path: it reconciles the
 * tracking-URLs category with the feature configuration, switches off categories marked
 * Uninitialized, and publishes ActiveProtectionsListChangedMessage when the number of usable URL
 * categories changes. It then appends the file protection and deep scan entries.
 * InitiateCategories enables the proxy rule, starts the URL client, restores file monitoring from
 * saved settings and sends category states to analytics. SetAllowedCategory routes a change by id,
 * saves file settings, refreshes analytics and notifies the UI.
 */
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Interfaces.ThreatProtection.MalwareDetection;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.ThreatProtection
{
    public class ThreatProtectionCategoriesManager : IThreatProtectionCategoriesManager
    {
        private readonly IUrlProtectionService _urlProtectionClient;
        private readonly IFileProtectionClient _fileProtectionClient;
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly IThreatProtectionAnalytics _analytics;
        private readonly IEventFacade _eventFacade;
        private readonly IThreatProtectionFeatureConfig _tpFeatureConfig;
        private readonly IThreatProtectionWFPProxyManager _threatProtectionWFPProxyManager;
        public ThreatProtectionCategoriesManager(
            IUrlProtectionService urlProtectionClient,
            IFileProtectionClient fileProtectionClient, 
            IAppSettingsManager appSettingsManager, 
            IEventFacade eventFacade, 
            IThreatProtectionAnalytics analytics, 
            IThreatProtectionFeatureConfig tpFeatureConfig, 
            IThreatProtectionWFPProxyManager threatProtectionWFPProxyManager)
        { 
            _urlProtectionClient = urlProtectionClient;
            _fileProtectionClient = fileProtectionClient; 
            _appSettingsManager = appSettingsManager; 
            _eventFacade = eventFacade;
            _tpFeatureConfig = tpFeatureConfig;
            _analytics = analytics;
            _threatProtectionWFPProxyManager = threatProtectionWFPProxyManager;
        }
        /// <summary>
        /// Cancelled when file monitoring is found stopped. It is replaced by a new source each
        /// time SyncFileProtectionStatus finds the file client started, and that source's token
        /// governs the current scanner connection.
        /// </summary>
        private CancellationTokenSource _fileProtectionNotificationsSubscription = new CancellationTokenSource();

        /// <summary>
        /// Negative ids are reserved for the two categories built in this class. SetAllowedCategory
        /// matches these ids first and sends any other id to the URL protection service as a URL
        /// category.
        /// </summary>
        private const int FileProtectionCategory = -1;
        private const int FilesDeepScanCategory  = -2;

        /// <summary>
        /// Number of usable URL categories seen on the last read. It starts at 0, so the first read
        /// that has any usable category publishes a list-changed message.
        /// </summary>
        private int _availableUrlCategoriesCount;
        private readonly ILog _log = LogProvider.GetLogger("ThreatProtection");
        private readonly ILog _perfLogger = LogProvider.GetLogger("tpPerfLogger");

        public async Task<ThreatCategory[]> GetThreatCategoriesAsync()
        {
            // Declared outside the try, so on failure the caller gets whatever was collected
            // before the exception, unsorted, instead of an error.
            var enabledCategories = new List<ThreatCategory>();
            try
            {
                // Started without awaiting, so the file-monitoring query runs while URL categories
                // are fetched. It is awaited when the file protection entry is built below.
                var filesMonitoringStatusTask = _fileProtectionClient.IsStarted();
                var urlCategories = await _urlProtectionClient.GetThreatCategories();

                // Must run before the filtering below, because it can change the tracking-URLs
                // entry to Uninitialized, and that removes the entry from the result.
                await SyncTrackingUrlsAvailability(urlCategories);

                // Entries still marked Uninitialized and enabled are switched off at the URL
                // service, then left out of the returned list by the Where below.
                DisableUnsupportedCategories(urlCategories);
                enabledCategories.AddRange(urlCategories.Where(l => l.Category != BlockableCategory.Uninitialized));

                // Only URL categories are counted here, because the two file entries are added
                // later. For example, going from 4 to 3 URL categories after tracking URLs is
                // turned off by the feature config stores 3 and notifies the UI once.
                if (enabledCategories.Count != _availableUrlCategoriesCount)
                {
                    _availableUrlCategoriesCount = enabledCategories.Count;
                    await _eventFacade.PublishOnUIThreadAsync(new ActiveProtectionsListChangedMessage());
                }

                var virusProtectionCategory = new ThreatCategory()
                {
                    Id = FileProtectionCategory,
                    Enabled = await filesMonitoringStatusTask,
                    CanBeEnabled = true,
                    Category = BlockableCategory.FileProtection,
                    CategoryArea = BlockableCategoryArea.Antivirus,
                    Title = BlockableCategory.FileProtection.GetTranslation(BlockableProtectionCategoryTextType.Title),
                    TitleSettings = BlockableCategory.FileProtection.GetTranslation(BlockableProtectionCategoryTextType.TitleSettings),
                    Description = BlockableCategory.FileProtection.GetTranslation(BlockableProtectionCategoryTextType.Description)
                };
                enabledCategories.Add(virusProtectionCategory);

                // Deep scan can be enabled only while file protection is running, so CanBeEnabled
                // copies the file entry's Enabled. Its own Enabled comes from saved settings, not
                // from the file client.
                var filesDeepScanCategory = new ThreatCategory()
                {
                    Id = FilesDeepScanCategory,
                    Enabled = _appSettingsManager.Get().FilesDeepScanEnabled,
                    CanBeEnabled = virusProtectionCategory.Enabled,
                    Category = BlockableCategory.FileDeepScanProtection,
                    CategoryArea = BlockableCategoryArea.Antivirus,
                    Title = BlockableCategory.FileDeepScanProtection.GetTranslation(BlockableProtectionCategoryTextType.Title),
                    TitleSettings = BlockableCategory.FileDeepScanProtection.GetTranslation(BlockableProtectionCategoryTextType.TitleSettings),
                    Description = BlockableCategory.FileDeepScanProtection.GetTranslation(BlockableProtectionCategoryTextType.Description),
                };
                enabledCategories.Add(filesDeepScanCategory);

                // Sorting by the BlockableCategory enum value places the two file entries by their
                // position in that enum, not always at the end.
                var allCategories = enabledCategories.OrderBy(x => x.Category).ToArray();
                return allCategories;
            }
            catch (Exception ex)
            {
                _log.Error("Failed to get All categories", ex);
            }
            return enabledCategories.ToArray();
        }

        /// <summary>
        /// Finds categories that are still enabled but marked Uninitialized, either by the service
        /// or by SyncTrackingUrlsAvailability, and asks the URL service to turn each one off by id.
        /// </summary>
        private void DisableUnsupportedCategories(ThreatCategory[] categories)
        {
            var unsupportedEnabledCategories = categories.Where(l => l.Category == BlockableCategory.Uninitialized && l.Enabled).ToArray();
            if (unsupportedEnabledCategories.Length == 0)
            {
                return;
            }

            foreach (var c in unsupportedEnabledCategories)
            {
                _urlProtectionClient.SetUrlCategoryEnabled(c.Id, false);
            }
        }
        /// <summary>
        /// Order matters: the URL client must be running before SetAnalyticsContext reads
        /// categories from it. File monitoring is restored from the saved FileProtectionEnabled
        /// value. A failure to start URL protection throws out of this method.
        /// </summary>
        public async Task InitiateCategories()
        {

            await TryStartUrlProtectionClient();
            await SyncFileProtectionStatus(_appSettingsManager.Get().FileProtectionEnabled);
            await SetAnalyticsContext();
        }


        /// <summary>
        /// Deep scan and file protection changes go to the file client and are saved in app
        /// settings. Any other id is treated as a URL category, and only the URL service keeps its
        /// state.
        /// </summary>
        public async Task SetAllowedCategory(int categoryId, bool enabled)
        {
            switch (categoryId)
            {
                case FilesDeepScanCategory:
                {
                    await _fileProtectionClient.SetDeepScanStatus(enabled);
                    _appSettingsManager.Save(x => x.FilesDeepScanEnabled = enabled);
                    break;
                }
                case FileProtectionCategory:
                    {
                        // Syncing first also reconnects or cancels the scanner subscription before
                        // the new value is saved.
                        await SyncFileProtectionStatus(enabled);
                        _appSettingsManager.Save(x => x.FileProtectionEnabled = enabled);
                        break;
                    }
                default:
                    {
                        await _urlProtectionClient.SetUrlCategoryEnabled(categoryId, enabled);
                        break;
                    }
            }

            SetAnalyticsContext();
            await _eventFacade.PublishOnUIThreadAsync(new ActiveProtectionsListChangedMessage());
        }

        /// <summary>
        /// Re-reads every category through GetThreatCategoriesAsync, including its side effects,
        /// and reports each known category's on/off state to analytics. Categories with no matching
        /// case are skipped.
        /// </summary>
        public async Task SetAnalyticsContext()
        {
            var allCategories = await GetThreatCategoriesAsync();

            foreach (var blockableCategory in allCategories)
            {
                switch (blockableCategory.Category){
                    case BlockableCategory.Advertisements:
                        _analytics.AdProtectionEnabled(blockableCategory.Enabled);
                        continue;
                    case BlockableCategory.Trackers: 
                        _analytics.TrackersProtectionEnabled(blockableCategory.Enabled);
                        continue;
                    case BlockableCategory.WebMalware:
                        _analytics.WebMalwareProtectionEnabled(blockableCategory.Enabled);
                        continue;
                    case BlockableCategory.TrackingUrls:
                        _analytics.TrackingUrlsProtectionEnabled(blockableCategory.Enabled);
                        continue;
                    case BlockableCategory.FileProtection:
                        _analytics.FileMalwareProtectionEnabled(blockableCategory.Enabled);
                        continue;
                    case BlockableCategory.FileDeepScanProtection:
                        _analytics.DeepScanEnabled(blockableCategory.Enabled);
                        continue;
                }
            }
        }
        #region MyRegion
        /// <summary>
        /// Passes the saved deep scan flag along with the requested monitoring flag. It then checks
        /// the real running state instead of relying on the request: if the client is running, a
        /// new token source is created and the scanner connection opens with it; otherwise the
        /// current source is cancelled.
        /// </summary>
        private async Task SyncFileProtectionStatus(bool enabled)
        {
            var filesDeepScanEnabled = _appSettingsManager.Get().FilesDeepScanEnabled;

            _perfLogger.Debug("Starting File monitoring");
            await _fileProtectionClient.SetFilesMonitoringStatus(enabled, filesDeepScanEnabled);
            _perfLogger.Debug("File monitoring started");

            if (await _fileProtectionClient.IsStarted())
            {
                _fileProtectionNotificationsSubscription = new CancellationTokenSource();
                _fileProtectionClient.ConnectToFileScanner(_fileProtectionNotificationsSubscription.Token);
            }
            else
            {
                _fileProtectionNotificationsSubscription?.Cancel();
            }
        }

        /// <summary>
        /// Returns true without starting when the client already runs. After a start it queries the
        /// state again, so it can return false if the client reports not running even after Start
        /// succeeded. A failed Start throws ThreatProtectionStartFailedToInitiateUrlProtection.
        /// </summary>
        private async Task<bool> StartUrlProtectionClient()
        {
            _perfLogger.Debug("Checking if already running");
            var isRunning = await _urlProtectionClient.IsStarted();
            if (!isRunning)
            {
                _log.Debug("starting URL protection");
                _perfLogger.Debug("starting URL protection");
                if (!await _urlProtectionClient.Start())
                {
                    throw new ThreatProtectionStartFailedToInitiateUrlProtection("Failed to start URL protection client");
                }
                isRunning = await _urlProtectionClient.IsStarted();
            }
            _perfLogger.Debug($"URL protection started [{isRunning}]");

            return isRunning;
        }

        /// <summary>
        /// The WFP proxy rule is enabled before the URL client starts. The bool result of the start
        /// is discarded.
        /// </summary>
        private async Task TryStartUrlProtectionClient()
        {
            await _threatProtectionWFPProxyManager.EnableThreatProtectionWFPRule();
            await StartUrlProtectionClient();
        }

        /// <summary>
        /// Reconciles the tracking-URLs category with the feature flag and a settings flag. With
        /// the feature flag off, the entry is marked Uninitialized so it gets disabled and hidden,
        /// and the settings flag is cleared if the entry was on. With the feature flag on and the
        /// settings flag false, the category is turned on at the URL service and the settings flag
        /// is set.
        /// </summary>
        private async Task SyncTrackingUrlsAvailability(ThreatCategory[] categories)
        {
            var trackingUrls = categories.FirstOrDefault(x => x.Category == BlockableCategory.TrackingUrls);

            // When the service returns no tracking-URLs entry, there is nothing to reconcile and
            // settings stay as they are.
            if (trackingUrls == null)
            {
                return;
            }

            var isTrackingUrlsEnabled = await _tpFeatureConfig.IsTrackingUrlsEnabled();
            var trackingUrlsEnabledOnFirstTPUse = _appSettingsManager.Get().TrackingUrlsEnabledOnFirstTimeTPUse;
            var trackingUrlsEnabled = trackingUrls.Enabled;

            if (!isTrackingUrlsEnabled)
            {
                trackingUrls.Category = BlockableCategory.Uninitialized;
                if (trackingUrlsEnabled)
                {
                    _appSettingsManager.Save(l => l.TrackingUrlsEnabledOnFirstTimeTPUse = false);
                }
            }

            // Example: the feature flag is turned off while the entry is enabled, which clears the
            // settings flag; when the feature flag is on again, this branch re-enables tracking
            // URLs once. The entry in memory keeps its old Enabled value, so the change shows on
            // the next read.
            if (isTrackingUrlsEnabled && !trackingUrlsEnabledOnFirstTPUse)
            {
                _urlProtectionClient.SetUrlCategoryEnabled(trackingUrls.Id, true);

                _appSettingsManager.Save(l => l.TrackingUrlsEnabledOnFirstTimeTPUse = true);
            }
        }
        #endregion
    }
}
