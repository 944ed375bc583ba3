/*
 * Manages the per-app kill switch: its on/off state and the list of apps it covers. The view
 * writes KillSwitchEnabled, which only records the wanted state, and ToggleKillSwitch applies it
 * through the manager and then publishes the change. KillSwitchApps mirrors the manager's stored
 * list; it is loaded on activation and changed only after the manager accepts an add or a remove.
 * OpenAppSelect opens a new app picker, and CanOpenAppSelect keeps a second picker from opening
 * while one is shown.
 */
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Notifications.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Messages.Shell;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.ViewModels.Settings.AppSelect;
using LorbeRel.Application.ViewModels.Settings.AppSelect;
using LorbeRel.Core.Errors;
using LorbeRel.Shared;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Settings.KillSwitch
{
    public class KillSwitchSettingsViewModel : Screen
    {
        /// <summary>
        /// A factory, so each dialog gets a new AppSelectViewModel instead of reusing one.
        /// </summary>
        private readonly Func<AppSelectViewModel> _appSelectViewModel;
        private bool _killSwitchEnabled;
        private bool _canOpenAppSelect = true;
        private bool _preferToEnableKillSwitch;
        private readonly IEventFacade _eventFacade;
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly IKillSwitchSettingsManager _killSwitchSettingsManager;

        public BindableCollection<ProcessItemViewModel> KillSwitchApps { get; } = new();

        public KillSwitchSettingsViewModel(
            IKillSwitchSettingsManager killSwitchSettingsManager,
            Func<AppSelectViewModel> appSelectViewModel,
            IEventFacade eventFacade,
            IAppSettingsManager appSettingsManager)
        {
            _killSwitchSettingsManager = killSwitchSettingsManager;
            _appSelectViewModel = appSelectViewModel;
            _eventFacade = eventFacade;
            _appSettingsManager = appSettingsManager;
        }

        public bool CanOpenAppSelect
        {
            get => _canOpenAppSelect;
            set => Set(ref _canOpenAppSelect, value);
        }

        public bool KillSwitchEnabled
        {
            get => _killSwitchEnabled;
            // Writes go only to the preference; the bound value changes in
            // ApplyKillSwitchPreference after SetKillSwitch succeeds.
            set => _preferToEnableKillSwitch = value;
        }

        /// <summary>
        /// This is async void, so exceptions other than LorbeRelCoreException are not caught here.
        /// </summary>
        public async void OpenAppSelect()
        {
            // By Caliburn's naming convention this guard disables the OpenAppSelect action until
            // the finally block enables it again.
            CanOpenAppSelect = false;
            try
            {
                var selectedApps = await SelectAppsFromDialog();
                // A null result means no selection was returned; the finally block still enables
                // the action again and focuses the main window.
                if (selectedApps == null)
                {
                    return;
                }

                await _killSwitchSettingsManager.SetKillSwitchApps(selectedApps.Select(s => s.ToAppInfo()));
                // The list is updated only after the manager has stored the selection, so a thrown
                // LorbeRelCoreException leaves the list unchanged.
                KillSwitchApps.Update(selectedApps);
            }
            catch (LorbeRelCoreException)
            {
                // This exception is already logged in lower layers
            }
            finally
            {
                CanOpenAppSelect = true;
                await _eventFacade.PublishOnUIThreadAsync(new FocusMainWindowMessage(), nameof(OpenAppSelect));
            }
        }

        public async void ToggleKillSwitch()
        {
            try
            {
                _appSettingsManager.Save(s => s.UserIsInformedThatKillSwitchesPauseOnTrustedWifi = true);
                await _killSwitchSettingsManager.SetKillSwitch(_preferToEnableKillSwitch);
                // Unlike the internet switch, the displayed state here is updated before
                // KillSwitchSettingsChanged is published, and no confirmation dialog is shown.
                ApplyKillSwitchPreference(_preferToEnableKillSwitch);
                await _eventFacade.Publish(new KillSwitchSettingsChanged(Guid.NewGuid().ToString(), _preferToEnableKillSwitch));
                _eventFacade.Publish(new NotificationCenterResubscribed()).SafeIgnore();
            }
            catch (LorbeRelCoreException)
            {
                // This exception is already logged in lower layers
            }
        }

       public async void RemoveApp(ProcessItemViewModel item)
        {
            if (item == null)
            {
                return;
            }

            var processItem = item.ToAppInfo();
            try
            {
                await _killSwitchSettingsManager.RemoveKillSwitchApp(processItem);
                // The item is removed from the list only after a successful manager call, so the
                // list and the stored apps stay in step.
                KillSwitchApps.Remove(item);
            }
            catch (LorbeRelCoreException)
            {
                // This exception is already logged in lower layers
            }
        }

        protected override async Task OnActivateAsync(System.Threading.CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            // Runs before GetKillSwitchApps, so the list is read after this pruning step.
            _killSwitchSettingsManager.RemoveNonexistentKillSwitchApps();
            // Select is lazy; the view models are built when Update enumerates the sequence.
            var killSwitchApps = _killSwitchSettingsManager
                .GetKillSwitchApps()
                .Select(a => new ProcessItemViewModel(a.Name, a.DisplayName, a.Path, a.IconPath, a.AppType, a.StartupArgs));
            KillSwitchApps.Update(killSwitchApps);
            ApplyKillSwitchPreference(_killSwitchSettingsManager.IsAppKillSwitchEnabled());
        }

        private async Task<IList<ProcessItemViewModel>> SelectAppsFromDialog()
        {
            var appSelect = _appSelectViewModel();
            // The filter asks the manager for its stored list on each call and compares AppInfo
            // values, using the conversion in ProcessItemViewModelExtensions.
            appSelect.AppsAddedToFilter = processVm => _killSwitchSettingsManager.GetKillSwitchApps().Contains(processVm.ToAppInfo());
            return await appSelect.GetDialogResult(KillSwitchApps);
        }

        private void ApplyKillSwitchPreference(bool preference)
        {
            _killSwitchEnabled = preference;
            NotifyOfPropertyChange(() => KillSwitchEnabled);
        }
    }
}
