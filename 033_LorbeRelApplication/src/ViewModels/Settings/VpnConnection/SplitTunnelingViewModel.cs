using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.SystemHelpers;
using LorbeRel.Application.UIServices.Settings;
using LorbeRel.Application.ViewModels.Settings.AppSelect;
using LorbeRel.Application.ViewModels.Settings.Models;
using LorbeRel.Application.ViewModels.Settings.SplitTunneling;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.SplitTunneling;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.SplitTunneling;
using LorbeRel.Core.SplitTunneling;

namespace LorbeRel.Application.ViewModels.Settings.VpnConnection;

public sealed partial class SplitTunnelingViewModel : Screen
{
    /// <summary>
    /// Manager calls persist the state. The service refreshes the analytics context after each
    /// change to the enabled flag, the mode or the app list.
    /// </summary>
    private readonly ISplitTunnelingManager _splitTunnelingManager;
    private readonly IEventFacade _eventFacade;
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfigSettings;
    private readonly ITranslationProvider _translationProvider;
    private readonly IUrlWithTrustPassLauncher _urlWithTrustPassLauncher;
    private readonly SplitTunnelingAnalyticsContextService _service;
    private readonly AddAppsModalManager _addAppsModalManager;
    private readonly IBridaLiaAnalytics _analytics;
    private readonly ILogger<SplitTunnelingViewModel> _logger;

    private bool _splitTunnelingEnabled;
    /// <summary>
    /// Null until UpdateSplitTunnelingModes runs during activation; OpenAppSelectCommand does
    /// nothing while it is null.
    /// </summary>
    private SplitTunnelingModeListEntry? _selectedMode;
    private bool _hasSplitTunnelingApps;
    private bool _isFeatureUnavailable;

    public ObservableCollection<SplitTunnelingModeListEntry> SplitTunnelingModes { get; } = new();
    public BindableCollection<ProcessItemViewModel> SplitTunnelingApps { get; } = new();

    public SplitTunnelingViewModel(
        ISplitTunnelingManager splitTunnelingManager,
        IEventFacade eventFacade,
        IOptionsMonitor<RemoteConfigDto> remoteConfigSettings,
        ITranslationProvider translationProvider,
        IUrlWithTrustPassLauncher urlWithTrustPassLauncher,
        SplitTunnelingAnalyticsContextService service,
        AddAppsModalManager addAppsModalManager,
        IBridaLiaAnalytics analytics,
        ILogger<SplitTunnelingViewModel> logger)
    {
        _splitTunnelingManager = splitTunnelingManager;
        _eventFacade = eventFacade;
        _translationProvider = translationProvider;
        _urlWithTrustPassLauncher = urlWithTrustPassLauncher;
        _service = service;
        _addAppsModalManager = addAppsModalManager;
        _analytics = analytics;
        _logger = logger;
        _remoteConfigSettings = remoteConfigSettings;
    }

    /// <summary>
    /// The public setter only updates UI state. ToggleSplitTunneling writes the value to the
    /// manager, so the binding must set this before the toggle call.
    /// </summary>
    public bool SplitTunnelingEnabled
    {
        get => _splitTunnelingEnabled;
        set
        {
            if (_splitTunnelingEnabled == value)
            {
                return;
            }

            _splitTunnelingEnabled = value;
            NotifyOfPropertyChange(nameof(SplitTunnelingEnabled));
        }
    }

    public SplitTunnelingModeListEntry? SelectedMode
    {
        get => _selectedMode;
        // OnSelectedModeChanged runs before the notification, so any non-null assignment that
        // passes the equality check starts a mode write to the manager and refreshes the analytics
        // context. The first assignment during activation is one such case.
        set
        {
            if (Equals(_selectedMode, value))
            {
                return;
            }

            _selectedMode = value;
            OnSelectedModeChanged();
            NotifyOfPropertyChange(nameof(SelectedMode));
        }
    }

    public bool HasSplitTunnelingApps
    {
        get => _hasSplitTunnelingApps;
        set
        {
            if (_hasSplitTunnelingApps == value)
            {
                return;
            }

            _hasSplitTunnelingApps = value;
            NotifyOfPropertyChange(nameof(HasSplitTunnelingApps));
        }
    }

    /// <summary>
    /// True only while split tunneling is on and the manager status is anything other than Ready;
    /// UpdateFeatureAvailability recomputes it.
    /// </summary>
    public bool IsFeatureUnavailable
    {
        get => _isFeatureUnavailable;
        private set
        {
            if (_isFeatureUnavailable == value)
            {
                return;
            }

            _isFeatureUnavailable = value;
            NotifyOfPropertyChange(nameof(IsFeatureUnavailable));
        }
    }

    /// <summary>
    /// Treats SplitTunnelingEnabled as the new value. Steps run in order: persist the flag, refresh
    /// the analytics context, recompute availability, publish NotificationCenterResubscribed
    /// without waiting, then log the journey and switch events. For example, enabling gives
    /// SplitTunnelingToggledOn and the switch value on.
    /// </summary>
    public async Task ToggleSplitTunneling()
    {
        await _splitTunnelingManager.SetSplitTunnelingEnabled(SplitTunnelingEnabled);
        await _service.SetAnalyticsMetaContext();
        await UpdateFeatureAvailability();

        _eventFacade.PublishAndForget(new NotificationCenterResubscribed(), CancellationToken.None);

        _logger.LogUserJourneyEvent(SplitTunnelingEnabled
            ? "SplitTunnelingToggledOn"
            : "SplitTunnelingToggledOff");
        _analytics.SwitchClicked("split_tunneling", "use_split_tunneling", SplitTunnelingEnabled ? "on" : "off");
    }

    public async Task OpenAppSelectCommand()
    {
        // The click is reported before the mode check, so it is counted even when no mode is
        // selected and the modal is not shown.
        _analytics.ButtonClicked("split_tunneling", "add_apps", null);

        if (SelectedMode == null)
        {
            return;
        }

        await _addAppsModalManager.ShowSplitTunnelingAddAppsModal(SelectedMode.SplitTunnelingMode);
        // The list is reloaded from the manager after the modal task completes, which picks up any
        // apps added in the modal.
        await RefreshSplitTunnelingApps();
    }

    /// <summary>
    /// The RelayCommand attribute has the toolkit's source generator expose this method as an
    /// OpenSupportCommand property for binding.
    /// </summary>
    [RelayCommand]
    private async Task OpenSupport()
    {
        _analytics.HyperlinkClicked("split_tunneling_unavailable", "customer_support", null);

        // Read through CurrentValue on each call, so a newer remote config value is used without
        // rebuilding the view model.
        var supportUrl = _remoteConfigSettings.CurrentValue.LorbeRelSupportCenterCalvoTra;

        if (string.IsNullOrEmpty(supportUrl))
        {
            _logger.LogWarning("Support Center link is missing from the remote config");
            return;
        }

        await _urlWithTrustPassLauncher.OpenUrlWithTrustPass(supportUrl);
    }

    public async Task RemoveApp(ProcessItemViewModel app)
    {
        _logger.LogUserJourneyEvent("SplitTunnelingRemoveAppClicked");
        _analytics.ButtonClicked("split_tunneling", "remove_app", null);

        // The remove click is logged and reported even when the app is null.
        if (app == null)
        {
            return;
        }

        try
        {
            // The item leaves the UI list only after the manager removal succeeds. A
            // LorbeRelCoreException leaves both the list and the flags unchanged.
            await _splitTunnelingManager.RemoveApp(app.ToAppInfo());
            SplitTunnelingApps.Remove(app);
            await OnSplitTunnelingAppsChanged();
        }
        catch (LorbeRelCoreException)
        {
        }
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Activation order: prune apps whose targets no longer exist, read the flag, rebuild the
        // mode list (which selects the stored mode), show the pruned list, then reload the list
        // from GetApps.
        var apps = await _splitTunnelingManager.RemoveNonexistentSplitTunnelingApps();

        SplitTunnelingEnabled = await _splitTunnelingManager.IsSplitTunnelingEnabled();
        UpdateSplitTunnelingModes(await _splitTunnelingManager.GetSplitTunnelingMode());
        var entryViewModels = apps.Select(a => new ProcessItemViewModel(a.Name, a.DisplayName, a.Path, a.IconPath, a.AppType, a.StartupArgs));
        SplitTunnelingApps.Update(entryViewModels);
        await OnSplitTunnelingAppsChanged();

        await RefreshSplitTunnelingApps();

        // Not awaited, so activation finishes without waiting for the status query; failures go to
        // SafeIgnore with the logger.
        UpdateFeatureAvailability().SafeIgnore(_logger);

        await base.OnActivateAsync(cancellationToken);
    }

    private async Task UpdateFeatureAvailability()
    {
        // The status is queried only when split tunneling is on; when it is off the result is
        // always false.
        var isEnabledWithUnavailableFeature =
            SplitTunnelingEnabled &&
            await _splitTunnelingManager.GetSplitTunnelingStatus() != SplitTunnelingStatus.Ready;
        IsFeatureUnavailable = isEnabledWithUnavailableFeature;

        // Reported every time the check comes out true, not only when the value changes.
        if (IsFeatureUnavailable)
        {
            _analytics.TabOrScreenShown("split_tunneling", "split_tunneling_unavailable", null);
        }
    }

    private async Task RefreshSplitTunnelingApps()
    {
        var apps = (await _splitTunnelingManager.GetApps())
            .Select(a => new ProcessItemViewModel(a.Name, a.DisplayName, a.Path, a.IconPath, a.AppType, a.StartupArgs));
        SplitTunnelingApps.Update(apps);
        await OnSplitTunnelingAppsChanged();
    }

    private Task OnSplitTunnelingAppsChanged()
    {
        // Called after every change to SplitTunnelingApps, so the flag and the analytics context
        // follow the list.
        HasSplitTunnelingApps = SplitTunnelingApps.Any();
        return _service.SetAnalyticsMetaContext();
    }

    private void OnSelectedModeChanged()
    {
        if (SelectedMode == null)
        {
            return;
        }

        SendModeChangeEvents();

        // Not awaited, so the setter returns before the manager has stored the mode.
        _splitTunnelingManager.SetSplitTunnelingMode(SelectedMode.SplitTunnelingMode).SafeIgnore(_logger);
    }

    private void SendModeChangeEvents()
    {
        _service.SetAnalyticsMetaContext().SafeIgnore(_logger);

        // Journey and dropdown events are sent only when UserInteractionChecker.IsUiClick, given
        // the name of UpdateSplitTunnelingModes, returns true. The analytics context above is
        // refreshed either way.
        if (!UserInteractionChecker.IsUiClick(nameof(UpdateSplitTunnelingModes)))
        {
            return;
        }

        // True for Include: Include gives include_selected_apps, and any other mode gives
        // exclude_selected_apps.
        var mode = SelectedMode!.SplitTunnelingMode == SplitTunnelingMode.Include;
        _logger.LogUserJourneyEvent(
            mode
                ? "SplitTunnelingEnabledForAppsSelected"
                : "SplitTunnelingDisabledForAppsSelected");
        _analytics.DropdownClicked("split_tunneling", "connection_rule", mode ? "include_selected_apps" : "exclude_selected_apps");
    }

    /// <summary>
    /// NoInlining stops the JIT from inlining this method, so it stays a distinct method. Its name
    /// is the one SendModeChangeEvents hands to UserInteractionChecker.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void UpdateSplitTunnelingModes(SplitTunnelingMode selectedMode)
    {
        SplitTunnelingModes.Update(Enum.GetValues(typeof(SplitTunnelingMode))
            .Cast<SplitTunnelingMode>()
            .Select(l => new SplitTunnelingModeListEntry(l, _translationProvider)).ToArray());

        // First throws if no entry matches. Every defined enum value has an entry, so only an
        // undefined selectedMode value would fail.
        SelectedMode = SplitTunnelingModes.First(l => l.SplitTunnelingMode == selectedMode);
    }
}
