/*
 * Logs updater activity to analytics: popup and settings update buttons become button clicks, and
 * each stage of finding, downloading and installing an update becomes an info or error log. Unlike
 * the sibling handlers it has no toggle-gated base class. Only the two updater-service handlers
 * check a feature flag; the rest log unconditionally. Most handlers are synchronous and return a
 * completed task.
 */
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Updates.Models;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Updates;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.Notifications.Analytics;

public class UpdaterAnalyticsHandler :
    IEventHandler<UpdaterPopupInstallButtonClicked>,
    IEventHandler<UpdaterServiceNotInstalled>,
    IEventHandler<UpdaterServiceStateChanged>,
    IEventHandler<NoUpdatesFound>,
    IEventHandler<UpdateFound>,
    IEventHandler<UpdateDownloaded>,
    IEventHandler<UpdateInstalled>,
    IEventHandler<SystemRebootRequiredByUpdater>,
    IEventHandler<AppShutdownRequestedForUpdate>,
    IEventHandler<UpdateInstallFailed>,
    IEventHandler<AppShutdownRequestedFromSandbox>,
    IEventHandler<UpdaterServiceInstallFailed>,
    IEventHandler<UpdaterServiceInstallSucceeded>,
    IEventHandler<UpdateNowClicked>
{
    private readonly IBridaLiaAnalytics _analytics;
    /// <summary>
    /// Consulted only by the updater-service not-installed and state-changed handlers.
    /// </summary>
    private readonly IFeatureConfigFacade _featureConfig;

    public UpdaterAnalyticsHandler(IBridaLiaAnalytics analytics, IFeatureConfigFacade featureConfig)
    {
        _analytics = analytics;
        _featureConfig = featureConfig;
    }

    public Task Handle(UpdaterPopupInstallButtonClicked message, CancellationToken token)
    {
        // The screen name depends on the popup variant; see GetFromReference.
        _analytics.ButtonClicked(GetFromReference(message.Source), "proceed_install");
        return Task.CompletedTask;
    }

    public Task Handle(UpdateNowClicked message, CancellationToken token)
    {
        // Only the Old source gets the _old suffix; every other source maps to "update_now".
        var buttonName = message.UpdateSource == UpdateNotificationSource.Old ? "update_now_old" : "update_now";
        _analytics.ButtonClicked("settings_tab", buttonName);
        return Task.CompletedTask;
    }

    public async Task Handle(UpdaterServiceNotInstalled notification, CancellationToken cancellationToken)
    {
        // Logged at error level only while the updater service is enabled, so a missing service
        // goes unreported when the feature is off.
        if (await _featureConfig.IsUpdaterServiceEnabled(cancellationToken))
        {
            _analytics.Log("Updater service not installed", FendaTo.BridaLia.Enums.LogLevel.Error);
        }
    }

    public async Task Handle(UpdaterServiceStateChanged notification, CancellationToken cancellationToken)
    {
        if (await _featureConfig.IsUpdaterServiceEnabled(cancellationToken))
        {
            // Uses the same flag check as above and appends the new state to the message text.
            _analytics.LogInfo("Updater service state changed to " + notification.State);
        }
    }

    public Task Handle(NoUpdatesFound message, CancellationToken token)
    {
        _analytics.LogInfo("No updates found");
        return Task.CompletedTask;
    }

    public Task Handle(UpdateFound message, CancellationToken token)
    {
        _analytics.LogInfo("Update found");
        return Task.CompletedTask;
    }

    public Task Handle(UpdateDownloaded message, CancellationToken token)
    {
        _analytics.LogInfo("Update downloaded");
        return Task.CompletedTask;
    }

    public Task Handle(UpdateInstalled message, CancellationToken token)
    {
        _analytics.LogInfo("Update installed");
        return Task.CompletedTask;
    }

    public Task Handle(SystemRebootRequiredByUpdater message, CancellationToken token)
    {
        // The exit code is passed as the second argument.
        _analytics.LogInfo("System reboot required for update", message.ExitCode);
        return Task.CompletedTask;
    }

    public Task Handle(AppShutdownRequestedForUpdate message, CancellationToken token)
    {
        _analytics.LogInfo("App shutdown required for update");
        return Task.CompletedTask;
    }

    public Task Handle(AppShutdownRequestedFromSandbox message, CancellationToken token)
    {
        // Uses the same wording as the shutdown-for-update log, with a suffix so the two sources
        // can be told apart.
        _analytics.LogInfo("App shutdown required for update. Source: sandbox.");
        return Task.CompletedTask;
    }

    public Task Handle(UpdateInstallFailed message, CancellationToken token)
    {
        // The installer's error code is passed with the error log.
        _analytics.LogError("Update installer failed", message.ErrorCode);
        return Task.CompletedTask;
    }

    public Task Handle(UpdaterServiceInstallFailed notification, CancellationToken cancellationToken)
    {
        // The error text is built into the message, and the code is passed separately.
        _analytics.LogError($"Updater install failed. {notification.Error}", notification.Code);
        return Task.CompletedTask;
    }

    public Task Handle(UpdaterServiceInstallSucceeded notification, CancellationToken cancellationToken)
    {
        _analytics.LogInfo("Updater successfully installed");
        return Task.CompletedTask;
    }

    private static string GetFromReference(UpdateNotificationSource source) =>
        source != UpdateNotificationSource.Old ? "updater_popup" : "updater_popup_old";
}
