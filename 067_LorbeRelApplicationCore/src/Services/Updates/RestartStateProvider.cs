/*
 * Tracks whether the app or the system still needs a restart after an update. The state lives in a
 * static field and in app settings, so it outlasts the process. OnAfterInit loads the saved state
 * and settles it: an app restart counts as done, an interactive update is cleared once the running
 * version matches the last downloaded one, and a system restart is cleared once the machine has
 * rebooted since the reboot notice. The Set methods record new states.
 */
using System;
using System.Threading.Tasks;
using Liberation.Configuration;
using LorbeRel.Application.Core.SystemHelpers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Updates;
using LorbeRel.Core.Interfaces.Updates.Models;

namespace LorbeRel.Application.Core.Services.Updates
{
    public class RestartStateProvider : IRestartStateProvider, IAfterInit, IAppEvent
    {
        /// <summary>
        /// Static, so all instances share one current state, and every SetState call writes it.
        /// </summary>
        private static RestartState _restartState;
        private readonly IAppSettingsManager _settingsManager;
        private readonly ISystemDateProvider _systemDateProvider;
        private readonly ISandboxAssembliesCacheProvider _sandboxAssembliesCacheProvider;
        public RestartState State => _restartState;

        public RestartStateProvider(IAppSettingsManager settingsManager, ISystemDateProvider systemDateProvider, ISandboxAssembliesCacheProvider sandboxAssembliesCacheProvider)
        {
            _settingsManager = settingsManager;
            _systemDateProvider = systemDateProvider;
            _sandboxAssembliesCacheProvider = sandboxAssembliesCacheProvider;
        }

        private void Init()
        {
            _restartState = _settingsManager.Get().RestartState;

            switch (_restartState)
            {
                // Loading a saved AppRestart means the app has started again, so the state is
                // marked Clean without further checks.
                case RestartState.AppRestart:
                    SetState(RestartState.Clean);
                    break;
                case RestartState.InteractiveUpdate:
                    if (AppIsLatestVersion())
                    {
                        SetState(RestartState.Clean);
                    }
                    break;
                case RestartState.SystemRestart:
                case RestartState.SystemRestartBeforeContinuing:
                    // Example: a notice saved at 10:00 with the last reboot at 11:00 means the
                    // reboot has happened, so the state becomes Clean. With the last reboot at
                    // 09:00 instead, the state stays pending.
                    if (!SystemNeedsReboot())
                    {
                        SetState(RestartState.Clean);
                    }
                    break;
                // None, Clean and any other state are left as loaded.
                default:
                    break;
            }
        }

        public void SetAppRestart()
        {
            // A pending system restart takes priority over an app restart, so it is not
            // overwritten here.
            if (_restartState != RestartState.SystemRestart && _restartState != RestartState.SystemRestartBeforeContinuing)
            {
                SetState(RestartState.AppRestart);
            }
        }

        public void SetSystemRestart()
        {
            // Records the notice time that SystemNeedsReboot later compares with the last reboot
            // time.
            SetState(RestartState.SystemRestart, _systemDateProvider.Now());
        }

        public void SetSystemRestartBeforeContinuing()
        {
            SetState(RestartState.SystemRestartBeforeContinuing, _systemDateProvider.Now());
        }

        public void SetInteractiveUpdatePending()
        {
            SetState(RestartState.InteractiveUpdate);
        }

        public void Clear()
        {
            SetState(RestartState.None, null);
        }

        public bool IsSystemRestart()
        {
            return State == RestartState.SystemRestart || State == RestartState.SystemRestartBeforeContinuing;
        }

        /// <summary>
        /// Unlike the two-argument overload, this leaves the stored reboot notice time untouched.
        /// </summary>
        private void SetState(RestartState state)
        {
            _restartState = state;
            _settingsManager.Save(s =>
            {
                s.RestartState = state;
            });
        }

        private void SetState(RestartState state, DateTime? reminderTime)
        {
            _restartState = state;
            _settingsManager.Save(s =>
            {
                s.LastRebootRequiredNotificationTime = reminderTime;
                s.RestartState = state;
            });
        }

        private bool SystemNeedsReboot()
        {
            DateTime? lastNotificationTime = _settingsManager.Get().LastRebootRequiredNotificationTime;
            DateTime lastRebootTime = _systemDateProvider.LastRebootTime();

            // With no saved notice time, the reboot is treated as not needed.
            return lastNotificationTime != null ? lastNotificationTime > lastRebootTime : false;
        }

        private bool AppIsLatestVersion()
        {
            // A missing or unparseable setting leaves the parsed version null. The comparison then
            // fails against any non-null entry version, and the interactive update stays pending.
            Version.TryParse(_settingsManager.Get().LatestDownloadedUpdateVersion, out Version latestDownloadedUpdateVersion);

            return _sandboxAssembliesCacheProvider.EntryAssemblyVersionObject() == latestDownloadedUpdateVersion;
        }

        public Task OnAfterInit()
        {
            Init();
            return Task.CompletedTask;
        }
    }
}
