/*
 * Backs the list of split tunneling apps. Activation prunes apps that no longer exist and loads
 * the rest. The remove command drops one app, and the add command opens an app picker dialog and
 * stores what was chosen. Each change goes to the split tunneling manager first and only then to
 * the bound collection, followed by a refresh of the analytics context. CanOpenAppSelect is false
 * while the picker is open and is restored afterwards.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.SystemHelpers;
using LorbeRel.Application.ViewModels.Settings.AppSelect;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.SplitTunneling;
using LorbeRel.Core.Messages.Tray;
using LorbeRel.Shared;
using AppSelectViewModel = LorbeRel.Application.Core.ViewModels.Settings.AppSelect.AppSelectViewModel;

namespace LorbeRel.Application.ViewModels.Settings.SplitTunneling;

public sealed class SelectedAppsViewModel : Screen
{
    public BindableCollection<ProcessItemViewModel> SplitTunnelingApps { get; } = new();
    private bool _canOpenAppSelect;
    /// <summary>
    /// False while the app picker is open. The setter raises change notification only when the
    /// value actually differs.
    /// </summary>
    public bool CanOpenAppSelect
    {
        get
        {
            return _canOpenAppSelect;
        }
        set
        {
            if (_canOpenAppSelect == value)
            {
                return;
            }
            _canOpenAppSelect = value;
            this.NotifyOfPropertyChange(nameof(CanOpenAppSelect));

        }
    }
    public IAsyncRelayCommand RemoveAppCommand { get; }
    public IAsyncRelayCommand OpenAppSelectCommand { get; }

    private readonly Func<AppSelectViewModel> _appSelectViewModel;
    private readonly ISplitTunnelingManager _splitTunnelingManager;
    private readonly IEventFacade _eventFacade;
    private readonly SplitTunnelingAnalyticsContextService _service;
    private readonly ILogger<SelectedAppsViewModel> _logger;

    public SelectedAppsViewModel(
        ISplitTunnelingManager splitTunnelingManager,
        Func<AppSelectViewModel> appSelectViewModel,
        IEventFacade eventFacade,
        ICommandFactory commandFactory,
        SplitTunnelingAnalyticsContextService service,
        ILogger<SelectedAppsViewModel> logger)
    {
        _splitTunnelingManager = splitTunnelingManager;
        _appSelectViewModel = appSelectViewModel;
        _eventFacade = eventFacade;
        _service = service;
        _logger = logger;

        // The command passes the clicked row to RemoveApp, which ignores the token.
        RemoveAppCommand = commandFactory.Create<ProcessItemViewModel>(
            nameof(RemoveApp),
            (item, cancellationToken) => RemoveApp(item, cancellationToken));

        OpenAppSelectCommand = commandFactory.Create(nameof(OpenAppSelect), OpenAppSelect);
    }

    public async Task RemoveApp(ProcessItemViewModel? item, CancellationToken _)
    {
        _logger.LogUserJourneyEvent("SplitTunnelingRemoveAppClicked");
        // A null item is still logged as a click, but nothing is removed.
        if (item is null)
        {
            return;
        }

        try
        {
            // The manager is called before the bound list changes, so a LorbeRelCoreException
            // skips both the list removal and the analytics refresh.
            await _splitTunnelingManager.RemoveApp(item.ToAppInfo());
            SplitTunnelingApps.Remove(item);
            // Analytics are refreshed only after a successful removal.
            await OnSplitTunnelingAppsChanged();
        }
        catch (LorbeRelCoreException)
        {
            // If RemoveApp throws an exception, we do not remove the app from SplitTunnelingApps because it is still in SplitTunnelingApps.
        }
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Set on every activation so that the add button starts enabled.
        CanOpenAppSelect = true;
        // The manager returns the apps left after pruning. Each one is mapped to a row view model,
        // and the bound collection is updated with those rows.
        var removeNonexistentApps =
            (await _splitTunnelingManager.RemoveNonexistentSplitTunnelingApps())
            .Select(a => new ProcessItemViewModel(a.Name, a.DisplayName, a.Path, a.IconPath, a.AppType, a.StartupArgs));
        SplitTunnelingApps.Update(removeNonexistentApps);
        await OnSplitTunnelingAppsChanged();

        await base.OnActivateAsync(cancellationToken);
    }

    /// <summary>
    /// Each change to the app list ends here, so the analytics context reflects the current apps
    /// and mode.
    /// </summary>
    private Task OnSplitTunnelingAppsChanged()
    {
        return _service.SetAnalyticsMetaContext();
    }

    private async Task OpenAppSelect(CancellationToken token)
    {
        _logger.LogUserJourneyEvent("SplitTunnelingAddAppsClicked");
        try
        {
            // Cleared before the dialog opens so a second click cannot open another picker. The
            // finally block sets it back on every exit path.
            CanOpenAppSelect = false;
            var selectedApps = await SelectAppsFromDialog();
            // An empty selection saves nothing. The finally block still publishes ShowShell and
            // re-enables the button.
            if (selectedApps.Length == 0)
            {
                return;
            }

            _logger.LogUserJourneyEvent("SplitTunnelingAddSelectedClicked");

            // The manager receives the whole selection as AppInfo values before the bound list is
            // updated, so a LorbeRelCoreException leaves the list as it was.
            await _splitTunnelingManager.SetApps(selectedApps.SelectToArray(s => s.ToAppInfo()));
            SplitTunnelingApps.Update(selectedApps);
            await OnSplitTunnelingAppsChanged();
        }
        catch (LorbeRelCoreException)
        {
            // If SetApps throws an exception, we do not add the apps there, because they already exist there.
        }
        finally
        {
            // Published on every exit, with the command's cancellation token.
            await _eventFacade.PublishAsync(new ShowShell(), token);
            CanOpenAppSelect = true;
        }
    }

    private async Task<ProcessItemViewModel[]> SelectAppsFromDialog()
    {
        // A new picker comes from the factory on each call and is set to the split tunneling mode
        // before it is shown.
        var dialogResult = _appSelectViewModel();
        dialogResult.AppSelectType = AppSelectType.SplitTunneling;

        // The picker learns which apps are already added by calling Contains on the bound
        // collection, so this depends on how ProcessItemViewModel defines equality.
        dialogResult.AppsAddedToFilter = processVm => SplitTunnelingApps.Contains(processVm);

        // The current apps are handed to the dialog, and its result is copied into an array.
        return (await dialogResult.GetDialogResult(SplitTunnelingApps))?.ToArray();
    }
}
