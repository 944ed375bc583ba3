/*
 * View model for the split tunneling settings page, which shows the split tunneling on/off state,
 * the mode, the list of apps and troubleshooter state. On activation it loads these from the split
 * tunneling manager into bindable properties. User actions write back through the manager: the
 * on/off toggle, a mode change, adding apps through the app select dialog and removing an app.
 * Each of these raises an analytics event on the messaging bus, tagged with a Guid regenerated on
 * each activation. Troubleshooter visibility comes from the manager's status combined with the app
 * settings, and the help buttons open URLs from remote config through the event facade.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Application.Core.ViewModels.Settings.AppSelect;
using LorbeRel.Application.Core.ViewModels.Settings.Models;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Restart;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.SplitTunneling;
using LorbeRel.Core.Messages.Shell;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Notifications.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.SplitTunneling;
using LorbeRel.Core.Models.SplitTunneling;
using LorbeRel.Resources;
using LorbeRel.Shared;
using Melranex.UI.Controls.Controls.Navigation;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Application.Core.ViewModels.Settings.KillSwitch;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Settings.SplitTunneling
{
    /// <summary>
    /// The attribute ties this view model to the SplitTunneling setting type.
    /// </summary>
    [SettingsPage(SettingType.SplitTunneling)]
    public class SplitTunnelingViewModel : Screen, ISettingsBreadcrumb, IAnalyticsReportable
    {
        /// <summary>
        /// Factory that SelectAppsFromDialog calls each time, so every dialog opening works on a
        /// new AppSelectViewModel instance.
        /// </summary>
        private readonly Func<AppSelectViewModel> _appSelectViewModel;
        private readonly ISplitTunnelingManager _splitTunnelingManager;
        private bool _splitTunnelingEnabled;
        private SplitTunnelingModeListEntry _mode;
        private readonly IEventFacade _eventFacade;
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly IRemoteConfigSettingsManager _remoteConfigSettings;
        private readonly ISystemRestartService _systemRestartService;
        private readonly IMessagingBus _messagingBus;
        private readonly ITranslationProvider _translationProvider;
        /// <summary>
        /// Passed with every RaiseEvent call, so all analytics events from one visit to the page
        /// share one id.
        /// </summary>
        private Guid _analyticsGuid;

        private bool _canOpenAppSelect;
        private bool _showGenericTroubleshooter;
        private SplitTunnelingStatus _splitTunnelingStatus;
        public IBreadcrumb ParentCrumb { get; set; }
        public BindableCollection<ProcessItemViewModel> SplitTunnelingApps { get; set; } = new BindableCollection<ProcessItemViewModel>();

        public SplitTunnelingViewModel(ISplitTunnelingManager splitTunnelingManager,
            Func<AppSelectViewModel> appSelectViewModel,
            IEventFacade eventFacade,
            IAppSettingsManager appSettingsManager,
            ISystemRestartService systemRestartService,
            IRemoteConfigSettingsManager remoteConfigSettings,
            IMessagingBus messagingBus,
            ITranslationProvider translationProvider)
        {
            _splitTunnelingManager = splitTunnelingManager;
            _appSelectViewModel = appSelectViewModel;
            _eventFacade = eventFacade;
            _appSettingsManager = appSettingsManager;
            _systemRestartService = systemRestartService;
            _messagingBus = messagingBus;
            _translationProvider = translationProvider;
            _remoteConfigSettings = remoteConfigSettings;

            // Title's getter reads the translation on each access, so raising a change
            // notification is enough to refresh it in the new language.
            _translationProvider.ExecuteOnLanguageChanged(() => NotifyOfPropertyChange(() => Title));
        }

        public ObservableCollection<SplitTunnelingModeListEntry> SplitTunnelingModes { get; set; }

        /// <summary>
        /// The setter only stores the bound value; it is persisted when ToggleSplitTunneling reads
        /// the field.
        /// </summary>
        public bool SplitTunnelingEnabled
        {
            get => _splitTunnelingEnabled;
            set
            {
                if (value == _splitTunnelingEnabled) return;
                Set(ref _splitTunnelingEnabled, value);
            }
        }

        /// <summary>
        /// Every assignment through this property also sends the mode to the manager and raises a
        /// mode-changed event. Code that only loads or sets the mode writes _mode directly to avoid
        /// this.
        /// </summary>
        public SplitTunnelingModeListEntry Mode
        {
            get => _mode;
            set {
                Set(ref _mode, value);
                ToggleSplitTunnelingMode();
            }
        }

        public SplitTunnelingStatus SplitTunnelingStatus
        {
            get => _splitTunnelingStatus;
            set => Set(ref _splitTunnelingStatus, value);
        }

        public bool CanOpenAppSelect
        {
            get => _canOpenAppSelect;
            set => Set(ref _canOpenAppSelect, value);
        }

        public bool ShowGenericTroubleshooter
        {
            get => _showGenericTroubleshooter;
            set => Set(ref _showGenericTroubleshooter, value);
        }

        public string Title // This text is dynamically translatable.
        {
            get => TranslationKeys.SplitTunneling.GetValue();
            set {
            } // Setter needed because NotifyOfPropertyChange() will not work with TranslationKeys.
        }

        public string AnalyticsItemName => "split_tunneling_settings_tab";

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);

            CanOpenAppSelect = true;
            _analyticsGuid = Guid.NewGuid();
            // Pruning runs before GetApps, so the list is built from the pruned set.
            _splitTunnelingManager.RemoveNonexistentSplitTunnelingApps();
            var processItemViewModels = _splitTunnelingManager.GetApps()
                .Select(a =>
                    new ProcessItemViewModel(a.Name, a.DisplayName, a.Path, a.IconPath, a.AppType, a.StartupArgs));
            SplitTunnelingApps.Update(processItemViewModels);
            SplitTunnelingEnabled = _splitTunnelingManager.IsSplitTunnelingEnabled();
            UpdateSplitTunnelingModes();
            // ShowGenericTroubleshooter is not recomputed during activation, so this reports the
            // value left by the last CheckIfSplitTunnelingFaulty call.
            SendTroubleshooterAnalytics();
        }

        private void UpdateSplitTunnelingModes()
        {
            // One entry is created per SplitTunnelingMode enum value, rebuilt on each activation.
            SplitTunnelingModes = new ObservableCollection<SplitTunnelingModeListEntry>(
                Enum.GetValues(typeof(SplitTunnelingMode)).Cast<SplitTunnelingMode>()
                    .Select(l => new SplitTunnelingModeListEntry(l, _translationProvider))
                    .ToList());

            // Every enum value has an entry, so First finds the manager's mode; the field is set
            // directly so loading does not write the mode back through the Mode setter.
            _mode = SplitTunnelingModes.First(l => l.SplitTunnelingMode == _splitTunnelingManager.GetSplitTunnelingMode());
        }

        private void SendTroubleshooterAnalytics()
        {
            if (ShowGenericTroubleshooter)
            {
                _eventFacade.Publish(new SplitTunnelingGenericTroubleshooterShown()).SafeIgnore();
            }
        }

        protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            await base.OnDeactivateAsync(close, cancellationToken);

            // The analytics value on leaving depends only on whether the current mode is Mode2.
            var settingType = _mode.SplitTunnelingMode == SplitTunnelingMode.Mode2 ? "475vyj631"
                : "421kob779";

            // The leave event reports the number of apps listed at the moment the page is
            // deactivated.
            await _messagingBus.RaiseEvent(
                new SplitTunnelingSettingsClosedNotification(settingType,
                    SplitTunnelingApps.Count), _analyticsGuid); // Settings > Leave
        }

        public async Task OpenAppSelect()
        {
            try
            {
                // Disabled while the dialog is open so a second dialog cannot be started.
                CanOpenAppSelect = false;
                var selectedApps = await SelectAppsFromDialog();
                // A null result leaves the manager and the list untouched; the finally block still
                // runs.
                if(selectedApps == null)
                {
                    return;
                }

                // The manager is updated before the bound list so a LorbeRelCoreException from
                // SetApps leaves the displayed apps as they were.
                await _splitTunnelingManager.SetApps(selectedApps.Select(s => s.ToAppInfo()));
                SplitTunnelingApps.Update(selectedApps);
            }
            catch (LorbeRelCoreException)
            {}
            finally
            {
                // Runs on success, on a null result and after a LorbeRelCoreException, so the main
                // window is refocused and the button is re-enabled in each case.
                await _eventFacade.PublishOnUIThreadAsync(new FocusMainWindowMessage());
                CanOpenAppSelect = true;
            }
        }

        public async Task ToggleSplitTunneling()
        {
            // The analytics event uses the field that binding has already updated, before the
            // manager is told.
            await _messagingBus.RaiseEvent(
                new SplitTunnelingSettingsChangedNotification(_splitTunnelingEnabled
                    ? "649huk508" // On
                    : "832vqp937"), // Off
                _analyticsGuid);

            await _splitTunnelingManager.SetSplitTunnelingEnabled(_splitTunnelingEnabled);

            // The troubleshooter state is recomputed after each on/off change, since the manager's
            // status may differ afterwards.
            await CheckIfSplitTunnelingFaulty();

            _eventFacade.Publish(new NotificationCenterResubscribed()).SafeIgnore();
        }

        public async Task ToggleSplitTunnelingMode()
        {
            await _splitTunnelingManager.SetSplitTunnelingMode(_mode.SplitTunnelingMode);

            await _messagingBus.RaiseEvent(
                new SplitTunnelingModeChangedNotification(),
                _analyticsGuid); // Settings > Modify
        }

        /// <summary>
        /// Assigns the field without going through the Mode setter, so nothing is sent to the
        /// manager and no event is raised.
        /// </summary>
        public void SetSplitTunnelingMode(SplitTunnelingModeListEntry mode)
        {
            _mode = mode;
        }

        public async Task RemoveApp(ProcessItemViewModel item)
        {
            if (item == null)
            {
                return;
            }

            try
            {
                // The manager is updated first, so if it throws LorbeRelCoreException the item
                // stays in the list and no removal event is raised.
                await _splitTunnelingManager.RemoveApp(item.ToAppInfo());
                SplitTunnelingApps.Remove(item);

                _messagingBus.RaiseEvent(
                    new SplitTunnelingAppsRemovedNotification(1), _analyticsGuid); // Settings > Remove
            }
            catch (LorbeRelCoreException)
            {}
        }

        public async Task RestartTroubleshooterMoreInfoButtonClick()
        {
            _eventFacade.Publish(new SplitTunnelingPcRestartTroubleshooterMoreInfoClicked()).SafeIgnore();
            await OpenSplitTunnelingPage();
        }

        public async Task GenericTroubleshooterGetHelpButtonClick()
        {
            _eventFacade.Publish(new SplitTunnelingGenericTroubleshooterHelpClicked()).SafeIgnore();
            await OpenSupportPage();
        }

        private async Task OpenSupportPage()
        {
            // The URL comes from remote config on each click rather than being stored.
            var url = await _remoteConfigSettings.GetSupportUrl();
            await _eventFacade.PublishOnUIThreadAsync(new ShowBrowserMessage(url));
            _eventFacade.Publish(new HelpCenterOpened("950egp433")).SafeIgnore(); // Split Tunneling
        }

        private async Task OpenSplitTunnelingPage()
        {
            var url = await _remoteConfigSettings.GetSplitTunnelingMoreInfoUrl();
            await _eventFacade.PublishOnUIThreadAsync(new ShowBrowserMessage(url));
            _eventFacade.Publish(new HelpCenterOpened("950egp433")).SafeIgnore(); // Split Tunneling
        }

        public async Task CheckIfSplitTunnelingFaulty()
        {
            // The troubleshooter shows only when the app settings report split tunneling on and
            // the status is not Ok. For example, settings on with any non-Ok status shows it;
            // settings off hides it whatever the status.
            SplitTunnelingStatus = await _splitTunnelingManager.GetSplitTunnelingStatus();
            var isTrayEnabled = _appSettingsManager.Get().IsSplitTunnelingEnabled;
            var isStateOk = SplitTunnelingStatus == SplitTunnelingStatus.Ok;
            ShowGenericTroubleshooter = isTrayEnabled && !isStateOk;

            if (ShowGenericTroubleshooter)
            {
                _eventFacade.Publish(new SplitTunnelingTroubleshooterShown(SplitTunnelingStatus.ToString())).SafeIgnore();
            }
        }

        public async Task RestartButtonClick()
        {
            // The click event is awaited before the restart is triggered.
            await _eventFacade.Publish(new SplitTunnelingTroubleshooterRestartClicked());
            _systemRestartService.Restart();
        }

        private async Task<IList<ProcessItemViewModel>> SelectAppsFromDialog()
        {
            var appSelectionViewModel = _appSelectViewModel();
            // The dialog uses this predicate to tell which processes are already in the page's
            // list.
            appSelectionViewModel.AppsAddedToFilter = processVm => SplitTunnelingApps.Contains(processVm);

            // The current list is handed to the dialog, and the result is the full new selection
            // or null.
            var selectedApps = await appSelectionViewModel.GetDialogResult(SplitTunnelingApps);

            if (selectedApps != null)
                SendSplitTunnelingAppSelectAnalytics(selectedApps.Count, appSelectionViewModel);

            return selectedApps;
        }

        private void SendSplitTunnelingAppSelectAnalytics(int appCount,
            AppSelectViewModel appSelectionViewModel)
        {
            // The selection includes the apps that were kept, and kept equals current minus
            // unselected, so added equals selected minus kept. For example, with 3 listed, 4
            // returned and 1 unselected: 4 + 1 - 3 = 2 added, then one removal event with count 1.
            var newApps = appCount + appSelectionViewModel.UnselectedProcesses.Count - SplitTunnelingApps.Count;

            if (newApps > 0)
            {
                _messagingBus.RaiseEvent(new SplitTunnelingAppsAddedNotification(newApps), _analyticsGuid);
            }

            if (appSelectionViewModel.UnselectedProcesses.Count > 0)
            {
                _messagingBus.RaiseEvent(new SplitTunnelingAppsRemovedNotification(appSelectionViewModel.UnselectedProcesses.Count), _analyticsGuid);
            }
        }
    }
}
