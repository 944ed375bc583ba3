/*
 * Controls the file protection feature. It starts the shared threat protection service and then
 * the client, stops them in the reverse order, pauses for a given duration and resumes. It also
 * reacts to tray toggles, sync requests, location updates, deep scan requests and pause timer
 * ticks. PublishFeatureStateMessages caches each state in _state and announces it. Calls that pass
 * pauseInProgress skip that step, so Pause and Resume publish the visible states themselves.
 * Category queries and toggles are passed on to the categories manager.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Interfaces.ThreatProtection.Initiator;
using LorbeRel.Core.Interfaces.ThreatProtection.MalwareDetection;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Messages.ThreatProtection.PageNavigation;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.ThreatProtection;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using LorbeRel.Core.Models.Notifications.ThreatProtection;

namespace LorbeRel.Application.UIServices.ThreatProtection.FileProtection;

public class FileProtectionManager : IFileProtectionManager,
                                     IUiEventHandler<TrayToggleFileProtection>,
                                     IEventHandler<ThreatProtectionSyncFeatureStates>,
                                     IEventHandler<LocationUpdated>,
                                     IUiEventHandler<ThreatProtectionTurnOnDeepScan>,
                                     IUiEventHandler<FileProtectionPauseDurationChanged>
{
    private readonly ILogger _log;
    private readonly IAppSettingsManager _appSettingsManager;
    private readonly IFileProtectionClient _fileProtectionClient;
    private readonly IThreatProtectionInitiator _tpStateController;
    private readonly IFileProtectionCategoriesManager _fileProtectionCategoriesManager;
    private readonly IThreatProtectionAnalytics _analytics;
    private readonly IEventFacade _eventFacade;
    private readonly IThreatProtectionTimerService<FileProtectionPauseDurationChanged> _threatProtectionTimer;
    private readonly IThreatProtectionFeatureManagerHelper _threatProtectionFeatureManagerHelper;
    private readonly IThreatProtectionAnalyticsSettingsManager _threatProtectionAnalyticsSettingsManager;

    /// <summary>
    /// Last state set by PublishFeatureStateMessages. Calls made with pauseInProgress never change
    /// it, so during a pause it holds the states that Pause and Resume publish directly.
    /// </summary>
    private ThreatProtectionFeatureState _state;
    /// <summary>
    /// Country from the latest LocationUpdated message. It is kept so that Start can send it to the
    /// client once the client is running.
    /// </summary>
    private string? _country;


    public FileProtectionManager(IAppSettingsManager appSettingsManager,
                                 IFileProtectionClient fileProtectionClient,
                                 IFileProtectionCategoriesManager fileProtectionCategoriesManager,
                                 IThreatProtectionAnalytics analytics,
                                 IEventFacade eventFacade,
                                 IThreatProtectionInitiator tpStateController,
                                 IThreatProtectionTimerService<FileProtectionPauseDurationChanged> threatProtectionTimer,
                                 IThreatProtectionFeatureManagerHelper threatProtectionFeatureManagerHelper,
                                 IThreatProtectionAnalyticsSettingsManager threatProtectionAnalyticsSettingsManager,
                                 ILoggerFactory loggerFactory)
    {
        _appSettingsManager = appSettingsManager;
        _fileProtectionClient = fileProtectionClient;
        _fileProtectionCategoriesManager = fileProtectionCategoriesManager;
        _analytics = analytics;
        _eventFacade = eventFacade;
        _tpStateController = tpStateController;
        _threatProtectionTimer = threatProtectionTimer;
        _threatProtectionFeatureManagerHelper = threatProtectionFeatureManagerHelper;
        _threatProtectionAnalyticsSettingsManager = threatProtectionAnalyticsSettingsManager;
        _log = loggerFactory.CreateLogger("ThreatProtection");
    }

    public async Task<bool> IsStarted()
    {
        // A paused feature counts as started even though its client is stopped. As a result, Stop,
        // the tray toggle and AreAllCategoriesEnabled all treat a pause as on. In every other
        // state the client itself is asked.
        var isStarted = _state == ThreatProtectionFeatureState.TemporarilyDisabled;
        if (!isStarted)
        {
            isStarted = await _fileProtectionClient.IsStarted();
        }

        return isStarted;
    }

    /// <summary>
    /// Returns true when the feature ends up running or was already paused. Returns false for an
    /// unsubscribed user, a failed service start or any exception.
    /// </summary>
    public async Task<bool> Start(ThreatProtectionFeatureCallerOrigin caller, bool pauseInProgress = false)
    {
        var serviceStarted = false;
        var clientStarted = false;
        try
        {
            if (await _threatProtectionFeatureManagerHelper.IsUserUnsubscribed(caller))
            {
                await _threatProtectionFeatureManagerHelper.ShowTpUnsubscribedNotification(caller);
                return false;
            }

            _log.LogInformation("ThreatProtection FileStart - STARTING, Called by: {caller}", caller);

            if (await IsStarted())
            {
                // While _state is TemporarilyDisabled, Start returns true at once and does not
                // touch the client or the service.
                if (_state == ThreatProtectionFeatureState.TemporarilyDisabled)
                {
                    return true;
                }
                
                await PublishFeatureStateMessages(ThreatProtectionFeatureState.Enabled, pauseInProgress);
                _log.LogInformation("ThreatProtection FileStart - Was already started");
                return true;
            }

            // Enabling is published before the service starts. If the service start fails, it is
            // replaced by Disabled.
            await PublishFeatureStateMessages(ThreatProtectionFeatureState.Enabling, pauseInProgress);

            _log.LogInformation("ThreatProtection FileStart - Starting service");

            serviceStarted = await StartTPService();

            if (!serviceStarted)
            {
                _log.LogInformation("ThreatProtection FileStart - Starting service failed");
                // Passes false explicitly, so Disabled is published even when Start runs for
                // Resume.
                await PublishFeatureStateMessages(ThreatProtectionFeatureState.Disabled, false);
                return false;
            }

            _log.LogInformation("ThreatProtection FileStart - Starting service complete");

            var deepScanEnabled = _appSettingsManager.Get().FilesDeepScanEnabled;

            _log.LogInformation("ThreatProtection FileStart - Starting client, deepScanEnabled: {deepScanEnabled}", deepScanEnabled);

            // The client starts with the saved deep scan setting and is then queried. If it
            // reports not started, the exception sends control to the catch block.
            await _fileProtectionClient.Start(deepScanEnabled);
            clientStarted = await _fileProtectionClient.IsStarted();

            if (!clientStarted)
            {
                _log.LogInformation("ThreatProtection FileStart - Starting client failed");
                throw new ThreatProtectionStartFailedToInitiateFileProtection("Failed to start File protection client");
            }
            
            _log.LogInformation("ThreatProtection FileStart - Starting client complete");

            _analytics.FileMalwareProtectionEnabled(true);

            await _threatProtectionAnalyticsSettingsManager.SetAnalyticsBlockableCategory(BlockableCategory.FilesProtection, true);

            await SetDeviceLocationCountry();

            _log.LogInformation("ThreatProtection FileStart - Additional settings set");

            // The enabled setting is saved only for a user-intent caller outside a pause.
            // Automatic starts and resumes leave the saved choice as it was.
            if (_threatProtectionFeatureManagerHelper.IsCallerUserIntent(caller) && !pauseInProgress)
            {
                _appSettingsManager.Save(x => x.ThreatProtectionFileProtectionEnabled = true);
            }

            await PublishFeatureStateMessages(ThreatProtectionFeatureState.Enabled, pauseInProgress);
            
            _log.LogInformation("ThreatProtection FileStart - Start COMPLETE");
            return true;
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "ThreatProtection FileStart - Start FAILED. Stopping...");
            // Stop is called without pauseInProgress, so its state messages are published even
            // when this Start came from Resume.
            await Stop(ThreatProtectionFeatureCallerOrigin.Startup);
            if (serviceStarted && !clientStarted)
            {
                // Stop returns early when the client never started, so the service and state
                // are cleaned up here.
                await _tpStateController.Stop();
                await PublishFeatureStateMessages(ThreatProtectionFeatureState.Disabled);
            }
            return false;
        }
    }

    /// <summary>
    /// Returns true when the feature was already stopped or has been fully stopped. Returns false
    /// on any exception, after publishing Enabled as the state.
    /// </summary>
    public async Task<bool> Stop(ThreatProtectionFeatureCallerOrigin caller, bool pauseInProgress = false)
    {
        try
        {
            _log.LogInformation("ThreatProtection FileStop - STOPPING, Called by: {caller}", caller);


            if (!await IsStarted())
            {
                _log.LogInformation("ThreatProtection FileStop - ALREADY STOPPED, Called by: {caller}", caller);
                return true;
            }

            await PublishFeatureStateMessages(ThreatProtectionFeatureState.Disabling, pauseInProgress);

            // A stop that is not part of a pause cancels any running pause timer. A pause-driven
            // stop leaves the timer to Pause, which starts it after this call returns.
            UpdatePauseTimer(pauseInProgress);

            _log.LogInformation("ThreatProtection FileStop - Stop client");

            // The client is stopped before the service, the reverse of the order in Start.
            await _fileProtectionClient.Stop();

            _log.LogInformation("ThreatProtection FileStop - Stop client complete");

            _analytics.FileMalwareProtectionEnabled(false);
            
            await _threatProtectionAnalyticsSettingsManager.SetAnalyticsBlockableCategory(BlockableCategory.FilesProtection, false);

            if (_threatProtectionFeatureManagerHelper.IsCallerUserIntent(caller) && !pauseInProgress)
            {
                _appSettingsManager.Save(x => x.ThreatProtectionFileProtectionEnabled = false);
            }

            _log.LogInformation("ThreatProtection FileStop - Stopping service");
            await _tpStateController.Stop();
            _log.LogInformation("ThreatProtection FileStop - Stop service COMPLETE");
            
            await PublishFeatureStateMessages(ThreatProtectionFeatureState.Disabled, pauseInProgress);
            
            _log.LogInformation("ThreatProtection FileStop - STOP COMPLETE");
            return true;
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "ThreatProtection FileStop - STOP FAILED");

            // Publishes Enabled without pauseInProgress, so the failure is shown even during a
            // pause.
            await PublishFeatureStateMessages(ThreatProtectionFeatureState.Enabled);

            return false;
        }
    }

    public async Task Pause(TimeSpan duration)
    {
        // Pause publishes TemporarilyDisabling itself. The Stop below runs with pauseInProgress,
        // so Stop publishes no state and saves no setting. Only a successful stop starts the timer
        // and publishes TemporarilyDisabled.
        await PublishFeatureStateMessages(ThreatProtectionFeatureState.TemporarilyDisabling);

        var stopped = await Stop(ThreatProtectionFeatureCallerOrigin.PauseFileProtection, true);

        if (stopped)
        {
            _threatProtectionTimer.Start(duration);
            await PublishFeatureStateMessages(ThreatProtectionFeatureState.TemporarilyDisabled);
        }
    }

    public async Task Resume(ThreatProtectionFeatureCallerOrigin caller)
    {
        // Works like Pause in reverse. Start runs with pauseInProgress, so the saved setting is
        // kept and no state messages are sent. On success the timer is stopped and Enabled is
        // published; if Start fails, the pause timer keeps running.
        await PublishFeatureStateMessages(ThreatProtectionFeatureState.Resuming);
        var started = await Start(caller, true);

        if (started)
        {
            _threatProtectionTimer.Stop();
            await PublishFeatureStateMessages(ThreatProtectionFeatureState.Enabled);
        }
    }

    public async Task<List<ThreatCategory>> GetCategories()
    {
        // Returns the categories manager's own list, with the deep scan flag refreshed from
        // settings.
        return _fileProtectionCategoriesManager.GetCategories();
    }

    public async Task ToggleCategory(int categoryId, bool enabled)
    {
        await _fileProtectionCategoriesManager.ToggleCategory(categoryId, enabled);
    }

    public async Task<bool> AreAllCategoriesEnabled()
        => await IsStarted() && _fileProtectionCategoriesManager.AreAllCategoriesEnabled();

    public async Task Handle(ThreatProtectionTurnOnDeepScan message, CancellationToken token)
    {
        // The feature is started first, then deep scan is enabled. The toggle runs whether or not
        // Start succeeded.
        await Start(ThreatProtectionFeatureCallerOrigin.FileProtectionDeepScan, false);
        await _fileProtectionCategoriesManager.ToggleDeepScan(true);
    }

    public async Task Handle(LocationUpdated notification, CancellationToken cancellationToken)
    {
        // The country is stored first so a later Start can apply it. It is sent to the client now
        // only if the feature counts as started.
        _country = notification.Country;
        await SetDeviceLocationCountry();
    }

    public async Task Handle(FileProtectionPauseDurationChanged notification, CancellationToken cancellationToken)
    {
        // A positive remaining duration is treated as a timer tick and ignored; zero or a negative
        // value resumes the feature. For example, 30 seconds left returns here, while 0 seconds
        // calls Resume.
        if (notification.Duration.TotalSeconds > 0)
        {
            return;
        }

        await Resume(ThreatProtectionFeatureCallerOrigin.FileProtectionPause);
    }

    public async Task Handle(ThreatProtectionSyncFeatureStates message, CancellationToken token)
    {
        // Nothing happens while the helper reports _state as pending.
        if (IsPendingState())
        {
            return;
        }

        var featureEnabled = _appSettingsManager.Get().ThreatProtectionFileProtectionEnabled;

        // This branch checks the client directly, not IsStarted, so a pause alone never leads to
        // Stop when the setting is off.
        if (!featureEnabled && await _fileProtectionClient.IsStarted())
        {
            await Stop(message.Caller);
        }
        else if (featureEnabled && _state != ThreatProtectionFeatureState.TemporarilyDisabled)
        {
            await Start(message.Caller);
            await StartTPService();
        }
    }

    public async Task Handle(TrayToggleFileProtection message, CancellationToken cancellationToken)
    {
        // A paused feature counts as started, so the tray toggle stops it instead of resuming it.
        if (!await IsStarted())
        {
            await Start(ThreatProtectionFeatureCallerOrigin.Tray);
        }
        else
        {
            await Stop(ThreatProtectionFeatureCallerOrigin.Tray);
        }
    }

    private async Task<bool> StartTPService()
        => await _tpStateController.Start();

    private async Task PublishFeatureStateMessages(ThreatProtectionFeatureState state, bool pauseInProgress = false)
    {
        // With pauseInProgress set, the state is neither cached nor published. Otherwise it goes
        // to the UI thread first and then to the general bus.
        if (pauseInProgress)
        {
            return;
        }
        
        _state = state;
        
        await _eventFacade.PublishOnUIThreadAsync(new FileProtectionRunningStateChanged { State = state });
        await _eventFacade.Publish(new FileProtectionStateChanged { State = state });
    }

    private void UpdatePauseTimer(bool pauseInProgress)
    {
        if (!pauseInProgress)
        {
            _threatProtectionTimer.Stop();
        }
    }

    private bool IsPendingState()
        => _threatProtectionFeatureManagerHelper.IsPendingState(_state);

    private async Task SetDeviceLocationCountry()
    {
        var started = await IsStarted();
        // The stored country is sent only when the feature counts as started and a country has
        // been received; a null or empty country is never sent.
        if (started && !string.IsNullOrEmpty(_country))
        {
            await _fileProtectionClient.SetDeviceLocationCountry(_country);
        }
    }
}
