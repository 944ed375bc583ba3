/*
 * Lets the user build a list of apps by moving items between two bindable lists: AvailableApps,
 * loaded from running processes, and AddedApps, the chosen ones. Activation starts a background
 * load of processes that skips any path already in SavedApps or AddedApps, so SavedApps should be
 * set before activation. Selecting, deselecting and browsing for executables move items between
 * the lists and recompute HasAddedApps, and each action reports a UI analytics event.
 * IsSelectionConfirmed tells a "done" close apart from a plain close, and ResetSelection clears
 * the selection so the instance can be opened again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Application.Commands;
using LorbeRel.Application.ViewModels.Settings.AppSelect;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Models.Process;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using LorbeRel.Shared;
using FendaTo.BridaLia.Interfaces;
using FendaTo.Core.Enums;

namespace LorbeRel.Application.ViewModels.Settings.VpnConnection;

public class AddAppsModalViewModel : Screen
{
    private readonly IProcessInformationService _processInformationService;
    private readonly IFileDialogService _fileDialogService;
    private readonly IBridaLiaUiEvents _uiEvents;
    private readonly ILogger<AddAppsModalViewModel> _logger;
    /// <summary>
    /// Token source for the load now running, or null when none is running; each new load and each
    /// deactivation cancels and replaces it.
    /// </summary>
    private CancellationTokenSource? _loadAvailableAppsCancellation;

    private TranslationKeys _headingKey;
    public TranslationKeys HeadingKey
    {
        get => _headingKey;
        set
        {
            if (_headingKey == value)
            {
                return;
            }

            _headingKey = value;
            NotifyOfPropertyChange(nameof(HeadingKey));
        }
    }

    private TranslationKeys _subHeadingKey;
    public TranslationKeys SubHeadingKey
    {
        get => _subHeadingKey;
        set
        {
            if (_subHeadingKey == value)
            {
                return;
            }

            _subHeadingKey = value;
            NotifyOfPropertyChange(nameof(SubHeadingKey));
        }
    }

    /// <summary>
    /// Paths listed here never appear in AvailableApps and are dropped from browse results; the
    /// change check uses object.Equals, so for collection types that do not override it only the
    /// same instance counts as unchanged.
    /// </summary>
    private IEnumerable<AppInfo> _savedApps = Array.Empty<AppInfo>();
    public IEnumerable<AppInfo> SavedApps
    {
        get => _savedApps;
        set
        {
            if (Equals(_savedApps, value))
            {
                return;
            }

            _savedApps = value;
            NotifyOfPropertyChange(nameof(SavedApps));
        }
    }

    public BindableCollection<ProcessItemViewModel> AddedApps { get; } = new();

    public BindableCollection<ProcessItemViewModel> AvailableApps { get; } = new();

    /// <summary>
    /// Not computed from AddedApps; every method that changes AddedApps sets it again from
    /// AddedApps.Count.
    /// </summary>
    private bool _hasAddedApps;
    public bool HasAddedApps
    {
        get => _hasAddedApps;
        set
        {
            if (_hasAddedApps == value)
            {
                return;
            }

            _hasAddedApps = value;
            NotifyOfPropertyChange(nameof(HasAddedApps));
        }
    }

    private bool _isShowingBackgroundProcesses;
    public bool IsShowingBackgroundProcesses
    {
        get => _isShowingBackgroundProcesses;
        set
        {
            if (_isShowingBackgroundProcesses == value)
            {
                return;
            }

            _isShowingBackgroundProcesses = value;
            NotifyOfPropertyChange(nameof(IsShowingBackgroundProcesses));
        }
    }

    /// <summary>
    /// Starts as the "show" key to match IsShowingBackgroundProcesses being false;
    /// ToggleBackgroundProcesses and ResetSelection keep the two paired.
    /// </summary>
    private TranslationKeys _showHideBackgroundProcessesKey = TranslationKeys.ShowBackgroundProcesses;
    public TranslationKeys ShowHideBackgroundProcessesKey
    {
        get => _showHideBackgroundProcessesKey;
        set
        {
            if (_showHideBackgroundProcessesKey == value)
            {
                return;
            }

            _showHideBackgroundProcessesKey = value;
            NotifyOfPropertyChange(nameof(ShowHideBackgroundProcessesKey));
        }
    }

    private bool _isLoading;
    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            if (_isLoading == value)
            {
                return;
            }

            _isLoading = value;
            NotifyOfPropertyChange(nameof(IsLoading));
        }
    }

    /// <summary>
    /// Only ConfirmSelection sets this to true; Close leaves it unchanged, and ResetSelection sets
    /// it back to false.
    /// </summary>
    private bool _isSelectionConfirmed;
    public bool IsSelectionConfirmed
    {
        get => _isSelectionConfirmed;
        private set
        {
            if (_isSelectionConfirmed == value)
            {
                return;
            }

            _isSelectionConfirmed = value;
            NotifyOfPropertyChange(nameof(IsSelectionConfirmed));
        }
    }

    private AddAppsModalSource _source;
    public AddAppsModalSource Source
    {
        get => _source;
        set
        {
            if (_source == value)
            {
                return;
            }

            _source = value;
            NotifyOfPropertyChange(nameof(Source));
        }
    }

    public ICommand AddAppCommand { get; }
    public ICommand RemoveAppCommand { get; }
    public ICommand ConfirmSelectionCommand { get; }
    public ICommand OpenMoreOptionsCommand { get; }
    public ICommand ToggleBackgroundProcessesCommand { get; }
    public ICommand BrowseAppsCommand { get; }

    public AddAppsModalViewModel(
        IProcessInformationService processInformationService,
        IFileDialogService fileDialogService,
        IBridaLiaUiEvents uiEvents,
        ICommandFactory commandFactory,
        ILogger<AddAppsModalViewModel> logger)
    {
        _processInformationService = processInformationService;
        _fileDialogService = fileDialogService;
        _uiEvents = uiEvents;
        _logger = logger;

        // The typed commands pass the bound ProcessItemViewModel into AddApp or RemoveApp; the
        // others call methods that take only a token.
        AddAppCommand = commandFactory.Create<ProcessItemViewModel>(nameof(AddAppCommand), AddApp);
        RemoveAppCommand = commandFactory.Create<ProcessItemViewModel>(nameof(RemoveAppCommand), RemoveApp);
        ConfirmSelectionCommand = commandFactory.Create(nameof(ConfirmSelectionCommand), ConfirmSelection);
        OpenMoreOptionsCommand = commandFactory.Create(nameof(OpenMoreOptionsCommand), OpenMoreOptions);
        ToggleBackgroundProcessesCommand = commandFactory.Create(nameof(ToggleBackgroundProcessesCommand), ToggleBackgroundProcesses);
        BrowseAppsCommand = commandFactory.Create(nameof(BrowseAppsCommand), BrowseApps);

    }

    /// <summary>
    /// Leaves AvailableApps and SavedApps alone; the next activation reloads AvailableApps, now
    /// without background processes since the flag is cleared here.
    /// </summary>
    public void ResetSelection()
    {
        AddedApps.Clear();
        HasAddedApps = false;
        IsSelectionConfirmed = false;
        IsShowingBackgroundProcesses = false;
        ShowHideBackgroundProcessesKey = TranslationKeys.ShowBackgroundProcesses;
    }

    public Task OpenMoreOptions(CancellationToken ct)
    {
        _uiEvents.ItemClicked("add_apps_modal", "more_options", UIItemType.Button, string.Empty);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Flips the flag, swaps the label key and reports the new state, so going from false to true
    /// shows the "hide" key and sends "show". Then it awaits a full reload, which uses its own
    /// token source rather than ct.
    /// </summary>
    public async Task ToggleBackgroundProcesses(CancellationToken ct)
    {

        IsShowingBackgroundProcesses = !IsShowingBackgroundProcesses;
        ShowHideBackgroundProcessesKey = IsShowingBackgroundProcesses
            ? TranslationKeys.HideBackgroundProcesses
            : TranslationKeys.ShowBackgroundProcesses;
        _uiEvents.ItemClicked("add_apps_modal", "background_processes", UIItemType.Button, IsShowingBackgroundProcesses ? "show" : "hide");
        await LoadAvailableApps();
    }

    public Task BrowseApps(CancellationToken ct)
    {
        _uiEvents.ItemClicked("add_apps_modal", "browse_all_apps", UIItemType.Button, string.Empty);
        // An empty array ends the method with no event beyond the browse click.
        var files = _fileDialogService.GetFiles(".exe", "Executables (*.exe)|*.exe");
        if (files.Length == 0)
        {
            return Task.CompletedTask;
        }

        // Drops files whose path is already saved or added, and wraps each remaining executable in
        // a new item.
        var selectedApps = files
            .Where(file => !IsSavedOrAdded(file))
            .Select(ProcessItemViewModel.CreateFromExecutable)
            .ToArray();
        if (selectedApps.Length == 0)
        {
            return Task.CompletedTask;
        }

        // Removes any available entry with the same path, so a browsed executable that is also a
        // running process does not show in both lists.
        AvailableApps.RemoveRange(
            AvailableApps
                .Where(available => selectedApps.Any(selected => selected.Path.PathEquals(available.Path)))
                .ToList());
        AddedApps.AddRange(selectedApps);
        HasAddedApps = AddedApps.Count > 0;
        // Sends one event per added app; picking three files, one of them already saved, sends
        // two.
        foreach (var app in selectedApps)
        {
            _uiEvents.ItemClicked("add_apps_modal", "select_app_from_file", UIItemType.Button, string.Empty);
        }
        return Task.CompletedTask;
    }

    /// <summary>
    /// Moves the item back to the end of AvailableApps, not to its earlier position; a null
    /// parameter does nothing.
    /// </summary>
    public Task RemoveApp(ProcessItemViewModel? app, CancellationToken ct)
    {
        if (app is null)
        {
            return Task.CompletedTask;
        }

        _uiEvents.ItemClicked("add_apps_modal", "deselect_app", UIItemType.Button, string.Empty);
        AddedApps.Remove(app);
        AvailableApps.Add(app);
        HasAddedApps = AddedApps.Count > 0;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Moves the clicked item from AvailableApps to AddedApps; a null parameter does nothing.
    /// </summary>
    public Task AddApp(ProcessItemViewModel? app, CancellationToken ct)
    {
        if (app is null)
        {
            return Task.CompletedTask;
        }

        _uiEvents.ItemClicked("add_apps_modal", "select_app", UIItemType.Button, string.Empty);
        AvailableApps.Remove(app);
        AddedApps.Add(app);
        HasAddedApps = AddedApps.Count > 0;
        return Task.CompletedTask;
    }

    public async Task ConfirmSelection(CancellationToken ct)
    {
        // Set before closing so that code reacting to the close already sees the confirmed state;
        // the event detail is the added count as an invariant-culture string.
        IsSelectionConfirmed = true;
        _uiEvents.ItemClicked("add_apps_modal", "done", UIItemType.Button, AddedApps.Count.ToString(CultureInfo.InvariantCulture));
        await TryCloseAsync();
    }

    public async Task Close()
    {
        // Reports the added count like ConfirmSelection, but leaves IsSelectionConfirmed
        // unchanged.
        _uiEvents.ItemClicked("add_apps_modal", "close", UIItemType.Button, AddedApps.Count.ToString(CultureInfo.InvariantCulture));
        await TryCloseAsync();
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        _uiEvents.ItemShown(GetAnalyticsParentScreen(), "add_apps_modal", UIItemType.Modal, string.Empty);
        // The load is not awaited, so activation does not wait for the process scan; SafeIgnore
        // receives the logger for the load's task.
        LoadAvailableApps().SafeIgnore(_logger);
        return base.OnActivateAsync(cancellationToken);
    }

    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        // Cancels a running load so its results are thrown away rather than added after the modal
        // has closed.
        CancelLoadingAvailableApps();
        return base.OnDeactivateAsync(close, cancellationToken);
    }

    private string GetAnalyticsParentScreen()
    {
        // Any Source other than AppKillSwitch is reported as "split_tunneling".
        return Source == AddAppsModalSource.AppKillSwitch
            ? "app_kill_switch"
            : "split_tunneling";
    }

    private bool IsSavedOrAdded(string path)
    {
        // Paths are compared with PathEquals against both the saved and the added lists.
        return SavedApps.Any(saved => saved.Path.PathEquals(path))
            || AddedApps.Any(added => added.Path.PathEquals(path));
    }

    private async Task LoadAvailableApps()
    {
        // Cancelling first makes the newest load the only one whose results are used; an older
        // load sees its token cancelled after its await.
        CancelLoadingAvailableApps();

        _loadAvailableAppsCancellation = new CancellationTokenSource();
        var cancellationToken = _loadAvailableAppsCancellation.Token;

        IsLoading = true;
        AvailableApps.Clear();
        try
        {
            // Copied before Task.Run so the background scan uses the flag as it was when this load
            // started.
            var showAllProcesses = IsShowingBackgroundProcesses;
            // The token only stops the work from starting if it is already cancelled; it does not
            // interrupt FindProcesses once it has begun.
            var appViewModels = await Task.Run(() =>
                    _processInformationService.FindProcesses(showAllProcesses)
                        .Select(p => new ProcessItemViewModel(p.Name, p.DisplayName, p.ExePath, p.IconPath, p.AppType))
                        .ToList(),
                cancellationToken);

            // Catches a cancel that arrives while the scan was running, so stale results are never
            // added to AvailableApps.
            cancellationToken.ThrowIfCancellationRequested();

            AvailableApps.AddRange(appViewModels
                .Where(app => !IsSavedOrAdded(app.Path)));
        }
        catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
        {
            // Because of the when filter, only cancellation of this load's own token returns here,
            // before IsLoading is reset; any other exception is logged below.
            return;
        }
        catch (Exception e)
        {
            // After a failure AvailableApps stays empty and IsLoading is still cleared.
            _logger.LogError(e, "Failed to load the available apps");
        }

        IsLoading = false;
    }

    private void CancelLoadingAvailableApps()
    {
        // The null checks cover the first call, when no load has run yet; after this, the field is
        // null until the next load creates a new source.
        _loadAvailableAppsCancellation?.Cancel();
        _loadAvailableAppsCancellation?.Dispose();
        _loadAvailableAppsCancellation = null;
    }
}
