/*
 * Drives the split tunneling settings page. Activation prunes missing apps, loads the enabled flag
 * and the mode, then checks the service status and may show a troubleshooter. Toggling stores the
 * flag, refreshes analytics, rechecks the status and publishes a resubscribe message. Choosing a
 * mode writes it and refreshes analytics without awaiting either. UpdateSplitTunnelingModes is
 * marked NoInlining, and its name is what UserInteractionChecker receives when it decides whether
 * a mode change counts as a UI click.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.SystemHelpers;
using LorbeRel.Application.ViewModels.Settings.Models;
using LorbeRel.Core;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.SplitTunneling;
using LorbeRel.Core.Messages.Tray;
using LorbeRel.Core.Models;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.SplitTunneling;
using LorbeRel.Core.SplitTunneling;
using LorbeRel.Resources;
using LorbeRel.Core.Interfaces.Application;

namespace LorbeRel.Application.ViewModels.Settings.SplitTunneling;

public sealed class SplitTunnelingViewModel : Screen
{
    public ObservableCollection<SplitTunnelingModeListEntry> SplitTunnelingModes { get; } = new();
    private bool _splitTunnelingEnabled;
    public bool SplitTunnelingEnabled
    {
        get
        {
            return _splitTunnelingEnabled;
        }
        set
        {
            if (_splitTunnelingEnabled == value)
            {
                return;
            }
            _splitTunnelingEnabled = value;
            this.NotifyOfPropertyChange(nameof(SplitTunnelingEnabled));

        }
    }
    private SplitTunnelingModeListEntry _selectedMode;
    public SplitTunnelingModeListEntry SelectedMode
    {
        get
        {
            return _selectedMode;
        }
        set
        {
            // object.Equals compares by reference unless the entry type overrides it. An equal
            // value skips both the mode write and the notification.
            if (object.Equals(_selectedMode, value))
            {
                return;
            }
            _selectedMode = value;
            // Runs before the notification on every change, including the selection made while the
            // modes load, which writes back the mode that was just read.
            OnSelectedModeChanged();
            this.NotifyOfPropertyChange(nameof(SelectedMode));

        }
    }

    private readonly ISplitTunnelingManager _splitTunnelingManager;
    private readonly IEventFacade _eventFacade;
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfigSettings;
    private readonly ITranslationProvider _translationProvider;
    private readonly IBrowser _browser;
    private readonly SplitTunnelingAnalyticsContextService _service;
    private readonly ILogger<SplitTunnelingViewModel> _logger;
    /// <summary>
    /// The last status read from the manager. In this class only CheckIfSplitTunnelingFaulty sets
    /// it.
    /// </summary>
    private SplitTunnelingStatus _splitTunnelingStatus;
    public SplitTunnelingStatus SplitTunnelingStatus
    {
        get
        {
            return _splitTunnelingStatus;
        }
        set
        {
            if (_splitTunnelingStatus == value)
            {
                return;
            }
            _splitTunnelingStatus = value;
            this.NotifyOfPropertyChange(nameof(SplitTunnelingStatus));
        }
    }

    private bool _showGenericTroubleshooter;
    public bool ShowGenericTroubleshooter
    {
        get
        {
            return _showGenericTroubleshooter;
        }
        set
        {
            if (_showGenericTroubleshooter == value)
            {
                return;
            }
            _showGenericTroubleshooter = value;
            this.NotifyOfPropertyChange(nameof(ShowGenericTroubleshooter));
        }
    }

    public SplitTunnelingViewModel(ISplitTunnelingManager splitTunnelingManager,
        IEventFacade eventFacade,
        IOptionsMonitor<RemoteConfigDto> remoteConfigSettings,
        ITranslationProvider translationProvider,
        IBrowser browser,
        SplitTunnelingAnalyticsContextService service,
        ILogger<SplitTunnelingViewModel> logger)
    {
        _splitTunnelingManager = splitTunnelingManager;
        _eventFacade = eventFacade;
        _translationProvider = translationProvider;
        _browser = browser;
        _service = service;
        _logger = logger;
        _remoteConfigSettings = remoteConfigSettings;
    }
    /// <summary>
    /// Sends an analytics event without awaiting it, then opens the support address from the
    /// current remote config value.
    /// </summary>
    public async Task GenericTroubleshooterGetHelpButtonClick()
    {
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.TroubleshooterButton,
                "get_help", "split_tunneling_pc_restart"));
        await _browser.Open(_remoteConfigSettings.CurrentValue.LorbeRelSupport);
    }

    public async Task ToggleSplitTunneling()
    {
        // The flag is stored first, so the analytics refresh and the status check that follow read
        // the new state.
        await _splitTunnelingManager.SetSplitTunnelingEnabled(SplitTunnelingEnabled);
        await _service.SetAnalyticsMetaContext();

        await CheckIfSplitTunnelingFaulty();
        // Published without awaiting.
        _eventFacade.PublishAndForget(new NotificationCenterResubscribed());

        _logger.LogUserJourneyEvent(SplitTunnelingEnabled ? "SplitTunnelingToggledOn" : "SplitTunnelingToggledOff");
    }

    public async Task CheckIfSplitTunnelingFaulty()
    {
        SplitTunnelingStatus = await _splitTunnelingManager.GetSplitTunnelingStatus();

        var splitTunnelingEnabled = await _splitTunnelingManager.IsSplitTunnelingEnabled();
        // The enabled flag is read from the manager again rather than taken from the property. For
        // example, if the feature is enabled and any status other than Running is returned, the
        // troubleshooter shows; if it is disabled, the troubleshooter never shows.
        var staleStatusCandidate = splitTunnelingEnabled &&
                                   SplitTunnelingStatus != SplitTunnelingStatus.Running;
        ShowGenericTroubleshooter = staleStatusCandidate;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Missing apps are pruned before the state is read. The returned list is not used here.
        await _splitTunnelingManager.RemoveNonexistentSplitTunnelingApps();
        SplitTunnelingEnabled = await _splitTunnelingManager.IsSplitTunnelingEnabled();

        // Rebuilds the mode entries and selects the stored mode. Through the SelectedMode setter,
        // this also triggers OnSelectedModeChanged.
        UpdateSplitTunnelingModes(await _splitTunnelingManager.GetSplitTunnelingMode());

        // Refreshes ShowGenericTroubleshooter before the analytics read it.
        await CheckIfSplitTunnelingFaulty();
        SendTroubleshooterAnalytics();

        await base.OnActivateAsync(cancellationToken);
    }

    private void OnSelectedModeChanged()
    {
        // A null selection writes nothing and sends no events.
        if (SelectedMode is null)
        {
            return;
        }

        SendModeChangeEvents();

        // The write is started but not awaited. Its task is handed to SafeIgnore together with the
        // logger.
        _splitTunnelingManager.SetSplitTunnelingMode(SelectedMode.SplitTunnelingMode).SafeIgnore(_logger);
    }

    private void SendModeChangeEvents()
    {
        _service.SetAnalyticsMetaContext().SafeIgnore(_logger);

        // The analytics refresh above always runs. The journey event is logged only when
        // UserInteractionChecker, given the name of UpdateSplitTunnelingModes, counts the change
        // as a UI click.
        if (!UserInteractionChecker.IsUiClick(nameof(UpdateSplitTunnelingModes)))
        {
            return;
        }

        // Any mode other than included_apps_only is logged as the disabled-for-apps choice.
        _logger.LogUserJourneyEvent(SelectedMode.SplitTunnelingMode == SplitTunnelingMode.included_apps_only
            ? "SplitTunnelingEnabledForAppsSelected"
            : "SplitTunnelingDisabledForAppsSelected");
    }

    /// <summary>
    /// Kept from inlining because its name is passed to UserInteractionChecker.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateSplitTunnelingModes(SplitTunnelingMode selectedMode)
    {
        // Creates one entry per SplitTunnelingMode value, each labelled through the translation
        // provider.
        SplitTunnelingModes.Update(Enum.GetValues(typeof(SplitTunnelingMode))
            .Cast<SplitTunnelingMode>()
            .Select(l => new SplitTunnelingModeListEntry(l, _translationProvider))
            .ToArray());

        // First throws InvalidOperationException if the stored mode has no matching entry.
        SelectedMode = SplitTunnelingModes.First(l => l.SplitTunnelingMode == selectedMode);
    }

    private void SendTroubleshooterAnalytics()
    {
        // Sends one analytics event per activation while the troubleshooter is visible.
        if (ShowGenericTroubleshooter)
        {
            _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Troubleshooter,
                "split_tunneling_troubleshooter",
                "settings_tab"));
        }
    }
}
