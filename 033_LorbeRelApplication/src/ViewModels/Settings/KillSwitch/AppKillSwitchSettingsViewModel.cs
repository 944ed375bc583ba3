/*
 * Backs a settings screen that lists the apps tied to the per-app kill switch and turns that
 * switch on or off. On activation it asks the settings manager to prune saved apps that no longer
 * exist, shows what remains and reads the enabled flag. Adding apps goes through a selection
 * dialog whose result is saved and then shown. Removing an app or toggling the switch writes to
 * the manager. Each user-started step logs a user-journey event first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.ViewModels.Settings.AppSelect;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Tray;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Shared;
using AppSelectViewModel = LorbeRel.Application.Core.ViewModels.Settings.AppSelect.AppSelectViewModel;

namespace LorbeRel.Application.ViewModels.Settings.KillSwitch;

public class AppKillSwitchSettingsViewModel : Screen
{
    /// <summary>
    /// Factory for the selection dialog's view model; SelectAppsFromDialog calls it once per
    /// opening and configures what it returns before showing it.
    /// </summary>
    private readonly Func<AppSelectViewModel> _appSelectViewModel;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<AppKillSwitchSettingsViewModel> _logger;
    private readonly IKillSwitchSettingsManager _killSwitchSettingsManager;
    private bool _killSwitchEnabled;

    public BindableCollection<ProcessItemViewModel> KillSwitchApps { get; } = new();

    /// <summary>
    /// Starts true, so the add action is available at once; OpenAppSelect turns it off for the
    /// duration of one dialog.
    /// </summary>
    private bool _canOpenAppSelect = true;

    public AppKillSwitchSettingsViewModel(
        IKillSwitchSettingsManager killSwitchSettingsManager,
        Func<AppSelectViewModel> appSelectViewModel,
        IEventFacade eventFacade,
        ICommandFactory commandFactory,
        ILogger<AppKillSwitchSettingsViewModel> logger)
    {
        _killSwitchSettingsManager = killSwitchSettingsManager;
        _appSelectViewModel = appSelectViewModel;
        _eventFacade = eventFacade;
        _logger = logger;

        RemoveAppCommand = commandFactory.Create<ProcessItemViewModel>(nameof(RemoveApp), RemoveApp);
        OpenAppSelectCommand = commandFactory.Create(nameof(OpenAppSelect), OpenAppSelect);
    }

    public bool CanOpenAppSelect
    {
        get => _canOpenAppSelect;
        set
        {
            if (_canOpenAppSelect == value)
            {
                return;
            }

            _canOpenAppSelect = value;
            NotifyOfPropertyChange(nameof(CanOpenAppSelect));
        }
    }

    public bool KillSwitchEnabled
    {
        get => _killSwitchEnabled;
        set
        {
            if (_killSwitchEnabled == value)
            {
                return;
            }

            _killSwitchEnabled = value;
            NotifyOfPropertyChange(nameof(KillSwitchEnabled));
        }
    }

    public IAsyncRelayCommand OpenAppSelectCommand { get; }

    public IAsyncRelayCommand RemoveAppCommand { get; }

    /// <summary>
    /// The click is logged even for a null item, which then returns with nothing changed. The
    /// manager removes the app before the collection does, so if that call throws, the row stays
    /// visible.
    /// </summary>
    public async Task RemoveApp(ProcessItemViewModel item, CancellationToken _)
    {
        _logger.LogUserJourneyEvent("AppKillSwitchRemoveAppClicked");

        if (item is null)
        {
            return;
        }

        await _killSwitchSettingsManager.RemoveKillSwitchApp(item.ToAppInfo());
        KillSwitchApps.Remove(item);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);

        // Base activation has already run; the apps the pruning call returns are copied field by
        // field into row view models and passed to Update.
        var killSwitchApps = (await _killSwitchSettingsManager.RemoveNonexistentKillSwitchApps())
            .Select(a => new ProcessItemViewModel(a.Name, a.DisplayName, a.Path, a.IconPath, a.AppType, a.StartupArgs));
        KillSwitchApps.Update(killSwitchApps);

        // Read from the manager on each activation, so the toggle shows the stored value.
        KillSwitchEnabled = await _killSwitchSettingsManager.IsAppKillSwitchEnabled();
    }

    private async Task OpenAppSelect(CancellationToken token)
    {
        _logger.LogUserJourneyEvent("AppKillSwitchAddAppsClicked");
        // Held false until the finally block. That block restores it and publishes ShowShell on
        // every exit path, including when the dialog or the save throws.
        CanOpenAppSelect = false;

        try
        {
            var selectedApps = await SelectAppsFromDialog();

            // Only a non-empty selection is saved: all selected rows are converted to app info for
            // SetKillSwitchApps, then given to the visible list.
            if (selectedApps.Length != 0)
            {
                _logger.LogUserJourneyEvent("AppKillSwitchAddSelectedClicked");
                await _killSwitchSettingsManager.SetKillSwitchApps(
                    selectedApps.SelectToArray(s => s.ToAppInfo()));
                KillSwitchApps.Update(selectedApps);
            }
        }
        finally
        {
            CanOpenAppSelect = true;
            await _eventFacade.PublishAsync(new ShowShell(), token);
        }
    }

    public async Task ToggleKillSwitch()
    {
        // The event name and the stored value both come from KillSwitchEnabled as it stands when
        // this runs. The resubscribe message is published without waiting for its handlers.
        _logger.LogUserJourneyEvent(KillSwitchEnabled
            ? "AppKillSwitchToggledOn"
            : "AppKillSwitchToggledOff");

        await _killSwitchSettingsManager.SetKillSwitch(KillSwitchEnabled);
        _eventFacade.PublishAndForget(new NotificationCenterResubscribed());
    }

    private async Task<ProcessItemViewModel[]> SelectAppsFromDialog()
    {
        var killSwitchApps = await _killSwitchSettingsManager.GetKillSwitchApps();
        var appSelectViewModel = _appSelectViewModel();
        appSelectViewModel.AppSelectType = AppSelectType.KillSwitch;
        // The dialog gets a predicate that is true for a process whose app info is in the list
        // read from the manager just before, and it receives the current rows as input.
        appSelectViewModel.AppsAddedToFilter = processVm => killSwitchApps.Contains(processVm.ToAppInfo());
        return (await appSelectViewModel.GetDialogResult(KillSwitchApps))?.ToArray();
    }
}
