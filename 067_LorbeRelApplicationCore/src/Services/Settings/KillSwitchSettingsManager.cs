/*
 * Applies kill switch settings to the service through IServiceSettingsManager and mirrors them in
 * the app settings. It keeps two switches: the internet kill switch, always sent with a list
 * holding only the app's own executable path, and the per-app kill switch with its saved app list.
 * Each setter applies the change to the service first and saves only after that call returns, so a
 * throwing service call leaves the saved settings unchanged. ApplyStoredSettings pushes the saved
 * state back to the service, and a flag pairs a temporary internet kill switch disable with its
 * later restore.
 */
using Liberation.Configuration;
using LorbeRel.Application.Core.ViewModels.Settings.Models;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Files;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Notifications.Settings;
using LorbeRel.Core.Models.Settings;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.Settings
{
    public class KillSwitchSettingsManager : IKillSwitchSettingsManager
    {
        private readonly IServiceSettingsManager _settingsManager;
        private readonly IAppSettingsManager _settings;
        /// <summary>
        /// Built once in the constructor from the sandbox cache's executable path, and passed on
        /// every internet kill switch call.
        /// </summary>
        private readonly List<string> _appsToWhiteList;
        private readonly IFileIO _fileIO;
        private readonly IEventFacade _eventFacade;
        /// <summary>
        /// Set by DisableInternetKillSwitchTemporary and cleared only by a restore. It records
        /// whether the switch was on before a temporary disable.
        /// </summary>
        private bool _temporaryDisabledForAuthentification;

        public KillSwitchSettingsManager(IServiceSettingsManager settingsManager,
            IAppSettingsManager settings,
            IFileIO fileIO,
            ISandboxAssembliesCacheProvider assembliesCacheProvider,
            IEventFacade eventFacade)
        {
            _settingsManager = settingsManager;
            _settings = settings;
            _fileIO = fileIO;
            _eventFacade = eventFacade;
            _appsToWhiteList = new List<string> { assembliesCacheProvider.ExecutablePath };
        }

        /// <summary>
        /// Any exception from the service call, the save or the event publish is caught and
        /// reported as false, and nothing is rethrown. If the service call throws, the setting is
        /// not saved.
        /// </summary>
        public async Task<bool> SetInternetKillSwitch(bool enable)
        {
            try
            {
                await _settingsManager.SetInternetKillSwitch(enable, _appsToWhiteList);
                SaveInternetKillSwitchSettings(enable);
                await _eventFacade.Publish(new InternetKillSwitchSettingsChanged());
                return true;
            }
            catch
            {
                return false;
            }
        }

        public async Task SetKillSwitch(bool enabled)
        {
            var apps = _settings.Get().KillSwitchApps;
            await _settingsManager.SetKillSwitch(enabled, apps);
            SaveKillSwitchSettings(apps, enabled);
        }

        /// <summary>
        /// The saved enabled state is kept, and only the app list is replaced, first in the service
        /// and then in settings.
        /// </summary>
        public async Task SetKillSwitchApps(IEnumerable<AppInfo> apps)
        {
            var inputApps = apps.ToList();
            var killSwitchEnabled = _settings.Get().KillSwitch;
            await _settingsManager.SetKillSwitch(killSwitchEnabled, inputApps);
            SaveKillSwitchSettings(inputApps, killSwitchEnabled);
        }

        public async Task RemoveKillSwitchApp(AppInfo appInfo)
        {
            var settings = _settings.Get();
            var killSwitchEnabled = settings.KillSwitch;
            // Every app equal to appInfo is removed, so duplicates are removed too. An app that is
            // not in the list leaves it unchanged, but the service call is still made.
            var filteredApps = settings.KillSwitchApps.Where(a => !a.Equals(appInfo)).ToList();

            await _settingsManager.SetKillSwitch(killSwitchEnabled, filteredApps);
            SaveKillSwitchSettings(filteredApps, killSwitchEnabled);
        }

        public IEnumerable<AppInfo> GetKillSwitchApps()
        {
            return _settings.Get().KillSwitchApps;
        }

        public bool IsAppKillSwitchEnabled()
        {
            return _settings.Get().KillSwitch;
        }

        public bool IsInternetKillSwitchEnabled()
        {
            return _settings.Get().InternetKillSwitch;
        }

        /// <summary>
        /// The internet kill switch is applied first, then the per-app kill switch. Settings are
        /// only read here, not saved.
        /// </summary>
        public async Task ApplyStoredSettings()
        {
            var settings = _settings.Get();
            var killSwitchEnabled = settings.KillSwitch;
            var internetKillSwitchEnabled = settings.InternetKillSwitch;
            var apps = settings.KillSwitchApps.ToList();

            await _settingsManager.SetInternetKillSwitch(internetKillSwitchEnabled, _appsToWhiteList);
            await _settingsManager.SetKillSwitch(killSwitchEnabled, apps);
        }

        /// <summary>
        /// Rewrites the saved app list in one Save, keeping only what FilterOutNonexistingApps
        /// returns. The service is not updated.
        /// </summary>
        public void RemoveNonexistentKillSwitchApps()
        {
            _settings.Save(s =>
            {
                s.KillSwitchApps = _fileIO.FilterOutNonexistingApps(s.KillSwitchApps);
            });
        }

        public async Task DisableInternetKillSwitchTemporary()
        {
            // When the switch is on, the flag is set even if the disable fails, because
            // SetInternetKillSwitch reports failure through its return value, which is ignored here.
            _temporaryDisabledForAuthentification = _temporaryDisabledForAuthentification || IsInternetKillSwitchEnabled();
            // The OR keeps the flag set across repeated disables. A second call while the switch
            // is already off does not clear it, so one restore still re-enables the switch.
            await SetInternetKillSwitch(false);
        }

        public async Task RestoreInternetKillSwitchAfterTemporaryDisable()
        {
            // Without a prior temporary disable this does nothing. The flag is cleared even when
            // SetInternetKillSwitch(true) returns false.
            if (_temporaryDisabledForAuthentification)
            {
                await SetInternetKillSwitch(true);
                _temporaryDisabledForAuthentification = false;
            }
        }

        private void SaveKillSwitchSettings(IList<AppInfo> apps, bool killSwitchEnabled)
        {
            _settings.Save(s =>
            {
                s.KillSwitch = killSwitchEnabled;
                s.KillSwitchApps = apps.ToList();
            });
        }

        private void SaveInternetKillSwitchSettings(bool enable)
        {
            _settings.Save(s => s.InternetKillSwitch = enable);
        }
    }
}
