/*
 * On the first launch after an update, decides whether release notes should be shown and records
 * the running version. The version stored from the last run is compared with the entry assembly's
 * version. A change within the same major and minor asks the feature config's patch rule, and any
 * other change asks the general rule. The flag is saved first, then the current version, then
 * ShowReleaseNotesSettingsUpdated is published.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using Liberation.Configuration;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Updates;

namespace LorbeRel.Application.Services.Updates.Handlers.Notifications
{
    public class UpdaterNotificationShowingStateHandler : IEventHandler<AppLaunchedAfterUpdate>
    {
        private readonly IFeatureConfigFacade _featureConfig;
        private readonly IAppSettingsManager _settingsManager;
        private readonly IEventFacade _eventFacade;
        private readonly Version _currentVersion;

        public UpdaterNotificationShowingStateHandler(
            ISandboxAssembliesCacheProvider sandboxAssembliesCacheProvider,
            IFeatureConfigFacade featureConfigFacade,
            IAppSettingsManager settingsManager,
            IEventFacade eventFacade)
        {
            _featureConfig = featureConfigFacade;
            _settingsManager = settingsManager;
            _eventFacade = eventFacade;

            // Read once at construction and used for every comparison and save.
            _currentVersion = sandboxAssembliesCacheProvider.EntryAssemblyVersionObject();
        }

        public async Task Handle(AppLaunchedAfterUpdate notification, CancellationToken cancellationToken)
        {
            string? lastSessionVersionString = _settingsManager.Get().LastRunAppVersion;
            // With no stored version there is nothing to compare, so the current version is
            // recorded and the release notes flag is left as it was.
            if (string.IsNullOrEmpty(lastSessionVersionString))
            {
                _settingsManager.Save(settings =>
                {
                    settings.LastRunAppVersion = _currentVersion.ToString();
                });

                return;
            }

            // An unparseable stored version leaves every setting unchanged and publishes nothing.
            if (Version.TryParse(lastSessionVersionString, out Version? lastSessionVersionNumber))
            {
                await UpdateShowUpdateNotificationsSettings(lastSessionVersionNumber, _currentVersion);
                await _eventFacade.Publish(new ShowReleaseNotesSettingsUpdated(), cancellationToken);
            }
        }

        private async Task UpdateShowUpdateNotificationsSettings(Version lowerVersion, Version higherVersion)
        {
            bool showReleaseNotes = await ShouldShowReleaseNotes(higherVersion, lowerVersion);
            SaveReleaseNotesShowingValueToSettings(showReleaseNotes);

            _settingsManager.Save(settings =>
            {
                settings.LastRunAppVersion = _currentVersion.ToString();
            });
        }

        private void SaveReleaseNotesShowingValueToSettings(bool shouldShow) =>
            _settingsManager.Save(settings =>
            {
                settings.ShowUpdateReleaseNotes = shouldShow;
            });

        /// <summary>
        /// Build and Revision are ignored, so 7.1.0 to 7.1.5 counts as a patch and 7.1.5 to 7.2.0
        /// does not; no order is checked, so the same version or a downgrade within one minor also
        /// counts.
        /// </summary>
        private bool IsPatchVersionUpdate(Version higherVersion, Version lowerVersion) =>
            higherVersion.Major == lowerVersion.Major &&
            higherVersion.Minor == lowerVersion.Minor;

        private async Task<bool> ShouldShowReleaseNotes(Version higherVersion, Version lowerVersion)
        {
            // Both queries use CancellationToken.None, so the handler's token cannot cancel them.
            return !IsPatchVersionUpdate(higherVersion, lowerVersion)
                ? await _featureConfig.ShouldShowUpdateReleaseNotes(CancellationToken.None)
                : await _featureConfig.ShouldShowPatchUpdateReleaseNotes(CancellationToken.None);
        }
    }
}
