/*
 * When an update is found, decides whether its release notes and restart notifications should be
 * shown and stores both answers in app settings, where UpdaterNotificationHandler later reads
 * them. The update's version string is parsed and compared with the version of the running entry
 * assembly. A patch update uses the patch-specific feature-config flags, and any other update uses
 * the general flags. If the version string does not parse, nothing is saved and the earlier
 * settings values remain.
 */
using System.Threading;
using System.Threading.Tasks;
using Liberation.Configuration;
using MediatR;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Updates;

namespace LorbeRel.Application.Core.Services.Updates.Handlers.Notifications
{
    public class UpdaterNotificationShowingStateHandler : INotificationHandler<UpdateFound>
    {
        private readonly ISandboxAssembliesCacheProvider _sandboxAssembliesCacheProvider;
        private readonly IFeatureConfigFacade _featureConfig;
        private readonly IAppSettingsManager _settingsManager;

        public UpdaterNotificationShowingStateHandler(
            ISandboxAssembliesCacheProvider sandboxAssembliesCacheProvider,
            IFeatureConfigFacade featureConfigFacade,
            IAppSettingsManager settingsManager)
        {
            _sandboxAssembliesCacheProvider = sandboxAssembliesCacheProvider;
            _featureConfig = featureConfigFacade;
            _settingsManager = settingsManager;
        }

        public async Task Handle(UpdateFound notification, CancellationToken cancellationToken)
        {
            var currentVersion = _sandboxAssembliesCacheProvider.EntryAssemblyVersionObject();
            if (System.Version.TryParse(notification.Version, out var newVersion))
            {
                // The release-notes flag is saved before the restart flag, and each is written
                // with its own Save call.
                SaveReleaseNotesShowingValueToSettings(await ShouldShowReleaseNotes(newVersion, currentVersion));
                SaveRestartNotificationShowingValueToSettings(await ShouldShowRestartNotifications(newVersion, currentVersion));
            }
        }

        private void SaveReleaseNotesShowingValueToSettings(bool shouldShow)
        {
            _settingsManager.Save(s => s.ShowUpdateReleaseNotes = shouldShow);
        }

        private void SaveRestartNotificationShowingValueToSettings(bool shouldShow)
        {
            _settingsManager.Save(s => s.ShowUpdateRestartNotifications = shouldShow);
        }

        /// <summary>
        /// A patch update has the same major and minor parts and a higher third (Build) part. From
        /// current 2.3.4, the new version 2.3.5 is a patch, while 2.4.0, 2.3.4 and 2.3.3 are not.
        /// </summary>
        private bool IsPatchVersionUpdate(System.Version newVersion, System.Version currentVersion)
        {
            return currentVersion.Major == newVersion.Major
                   && currentVersion.Minor == newVersion.Minor
                   && currentVersion.Build < newVersion.Build;
        }

        /// <summary>
        /// Minor and major updates, as well as equal or lower versions, all fall through to the
        /// general feature-config flag.
        /// </summary>
        private async Task<bool> ShouldShowReleaseNotes(System.Version newVersion, System.Version currentVersion)
        {
            if (IsPatchVersionUpdate(newVersion, currentVersion))
            {
                return await _featureConfig.ShouldShowPatchUpdateReleaseNotes();
            }

            return await _featureConfig.ShouldShowUpdateReleaseNotes();
        }
        
        private async Task<bool> ShouldShowRestartNotifications(System.Version newVersion, System.Version currentVersion)
        {
            if (IsPatchVersionUpdate(newVersion, currentVersion))
            {
                return await _featureConfig.ShouldShowPatchUpdateRestartNotifications();
            }

            return await _featureConfig.ShouldShowUpdateRestartNotifications();
        }
    }
}
