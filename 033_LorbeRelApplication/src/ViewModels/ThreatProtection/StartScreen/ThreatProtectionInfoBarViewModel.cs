/*
 * Info bar on the threat protection start screen. It mirrors ThreatProtectionUiState messages into
 * FeatureNotificationBarState, offers two turn-on actions, and saves to settings whether the bar
 * should show. TurnOnIsBusy is changed only by the message handlers, not by the turn-on actions.
 * While a start-all-features run is pending, state messages other than AllOn are dropped and
 * UpdateIsBusy does nothing, so in-between states neither change the bar nor clear the busy flag.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.ThreatProtection;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.ThreatProtection;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Shared;
using AnalyticsAutomationIds = LorbeRel.Core.Enums.UIAnalyticItemType;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace LorbeRel.Application.ViewModels.ThreatProtection.StartScreen;

public class ThreatProtectionInfoBarViewModel : Screen,
    IUiEventHandler<ThreatProtectionUiStateChanged>,
    IUiEventHandler<ThreatProtectionStartAllFeaturesStatus>
{
    private readonly IEventFacade _eventFacade;
    private readonly IAppSettingsManager _appSettings;
    private readonly IThreatProtectionManager _threatProtectionManager;

    private ThreatProtectionUiState _featureNotificationBarState;
    private bool _turnOnIsBusy;
    private bool _turnOnAllFeaturesIsInProgress;

    public ThreatProtectionUiState FeatureNotificationBarState
    {
        get => _featureNotificationBarState;
        set
        {
            if (_featureNotificationBarState == value) return;

            _featureNotificationBarState = value;
            NotifyOfPropertyChange(nameof(FeatureNotificationBarState));
        }
    }

    public bool TurnOnIsBusy
    {
        get => _turnOnIsBusy;
        set
        {
            if (_turnOnIsBusy == value) return;

            _turnOnIsBusy = value;
            NotifyOfPropertyChange(nameof(TurnOnIsBusy));
        }
    }

    public bool TurnOnAllFeaturesIsInProgress
    {
        get => _turnOnAllFeaturesIsInProgress;
        set
        {
            if (_turnOnAllFeaturesIsInProgress == value) return;

            _turnOnAllFeaturesIsInProgress = value;
            NotifyOfPropertyChange(nameof(TurnOnAllFeaturesIsInProgress));
        }
    }

    public ThreatProtectionInfoBarViewModel(
        IThreatProtectionManager threatProtectionManager,
        IEventFacade eventFacade,
        IAppSettingsManager appSettings
    )
    {
        _threatProtectionManager = threatProtectionManager;
        _eventFacade = eventFacade;
        _appSettings = appSettings;

        // Setting default UI state to "miniNotificationBar" aka error
        FeatureNotificationBarState = ThreatProtectionUiState.MiniNotificationBar;
    }

    /// <summary>
    /// Starts all features with DangerModal as the origin. The busy flag and bar state follow later
    /// from the messages handled below.
    /// </summary>
    public async Task TurnOnProtections()
    {
        // Analytics
        _eventFacade.Publish(new TPGlobalSwitchClicked()).SafeIgnore();
        SendAnalytics("web_file_protections_on");

        await _threatProtectionManager.StartAllFeatures(
            true,
            ThreatProtectionFeatureCallerOrigin.DangerModal
        );
    }


    /// <summary>
    /// Unlike TurnOnProtections, this calls StartAndEnableAllSettings, and its analytics use a
    /// different event and item name.
    /// </summary>
    public async Task TurnOnFeatures()
    {
        // Analytics
        _eventFacade.Publish(new TPNotFullyProtectedTurnOnClicked()).SafeIgnore();
        SendAnalytics("threat_protection_not_fully_protected_on");

        await _threatProtectionManager.StartAndEnableAllSettings(
            true,
            ThreatProtectionFeatureCallerOrigin.DangerModal
        );
    }

    public void OnFeatureStatusBarClose()
    {
        // Analytics
        _eventFacade.Publish(new TPNotFullyProtectedCloseClicked()).SafeIgnore();

        // Closing saves false. The next accepted state change saves true again.
        UpdateInfoBarStatusInSettings(false);
    }

    public async Task Handle(ThreatProtectionUiStateChanged message, CancellationToken token)
    {
        HandleUiStateChange(message.State);
    }

    public async Task Handle(ThreatProtectionStartAllFeaturesStatus message, CancellationToken token)
    {
        UpdateNotificationBarOnAllFeatureStart(message.IsPending);
    }

    private void HandleUiStateChange(ThreatProtectionUiState state)
    {
        // Example: during a pending run, a state other than AllOn is ignored, but AllOn passes.
        // UpdateIsBusy(false) then still does nothing because the run is in progress, so busy
        // stays on until the non-pending status message arrives.
        if (TurnOnAllFeaturesIsInProgress && state != ThreatProtectionUiState.AllOn)
        {
            return;
        }

        FeatureNotificationBarState = state;
        UpdateIsBusy(false);

        // Saved on each accepted state, which turns the bar back on after it was closed.
        UpdateInfoBarStatusInSettings(true);
    }

    private void UpdateNotificationBarOnAllFeatureStart(bool isPending)
    {
        // Order matters here. When pending, busy is set before the flag, since UpdateIsBusy
        // ignores calls once the flag is on. When done, the flag is cleared first so busy can be
        // turned off.
        if (isPending)
        {
            UpdateIsBusy(true);
            TurnOnAllFeaturesIsInProgress = true;
        }
        else
        {
            TurnOnAllFeaturesIsInProgress = false;
            UpdateIsBusy(false);
        }
    }

    private void UpdateInfoBarStatusInSettings(bool value)
    {
        // The save callback writes only the ThreatProtectionShowFeatureNotificationBar setting.
        _appSettings.Save(s => s.ThreatProtectionShowFeatureNotificationBar = value);
    }

    private void UpdateIsBusy(bool value)
    {
        if (TurnOnAllFeaturesIsInProgress) return;

        TurnOnIsBusy = value;
    }

    private void SendAnalytics(string itemName)
    {
        // Button analytics tagged with the threat protection dashboard screen, sent
        // fire-and-forget.
        _eventFacade.Publish(new AnalyticsEvent(
            AnalyticsAutomationIds.Button,
            itemName,
            "threat_protection_dashboard",
            null
        )).SafeIgnore();
    }
}
