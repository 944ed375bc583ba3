/*
 * Decides after a disconnect whether to show the connection rating form, then shows it as a
 * notification. TryShowRatingForm runs the eligibility check and logs any exception instead of
 * rethrowing it. Eligibility needs the feedback form feature flag and analytics consent. After
 * that, the form needs either an elapsed interval since it was last shown or, when never shown, a
 * disconnect counter that has reached the configured first prompt count. When eligible, it saves
 * the current time as the last shown date, sends a screen analytics event and shows a notification
 * backed by a new view model.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Security.Contracts.DataConsent;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Aurora.Controls.Notifications;
using LorbeRel.Application.Commands;
using LorbeRel.Application.ViewModels.Connection.Notifications.ConnectionRating;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources.Properties;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.FeatureConfig;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

namespace LorbeRel.Application.UIServices.ConnectionRating;

public class ConnectionRatingService : IConnectionRatingService
{
    /// <summary>
    /// Passed to the notification as its grace period.
    /// </summary>
    private readonly TimeSpan _closeNotificationTime = TimeSpan.FromSeconds(10);

    private readonly INotificationManager _notificationManager;
    private readonly IBrowser _browser;
    private readonly ICommandFactory _commandFactory;
    private readonly IBridaLiaAnalytics _bridaLiaAnalytics;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly IAppSettingsManager _appSettings;
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
    private readonly IQuery _query;
    private readonly IConsentReader _consentReader;
    private readonly IConnectionRatingConfigStore _connectionRatingConfig;
    private readonly ILogger<ConnectionRatingService> _logger;

    public ConnectionRatingService(
        INotificationManager notificationManager,
        IBrowser browser,
        ICommandFactory commandFactory,
        IBridaLiaAnalytics bridaLiaAnalytics,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        IAppSettingsManager appSettings,
        IOptionsMonitor<RemoteConfigDto> remoteConfig,
        IQuery query,
        IConsentReader consentReader,
        IConnectionRatingConfigStore connectionRatingConfig,
        ILogger<ConnectionRatingService> logger)
    {
        _notificationManager = notificationManager;
        _browser = browser;
        _commandFactory = commandFactory;
        _bridaLiaAnalytics = bridaLiaAnalytics;
        _featureConfig = featureConfig;
        _appSettings = appSettings;
        _remoteConfig = remoteConfig;
        _query = query;
        _consentReader = consentReader;
        _connectionRatingConfig = connectionRatingConfig;
        _logger = logger;
    }

    private async Task ShowNotification(string csatFormReference)
    {
        var connectionRatingModel = new ConnectionRatingNotificationViewModel(
            _browser,
            _commandFactory,
            _notificationManager,
            _bridaLiaAnalytics,
            _appSettings,
            _remoteConfig,
            _query,
            csatFormReference,
            _logger);

            // The close button click goes to the view model; once the notification closes, the
            // manager is asked to show its next one.
            await _notificationManager.Show(
            new ConnectionRatingNotificationAreaMessage()
            {
                Id = ConstResources.CustomerFeedbackForm,
                Content = connectionRatingModel,
                GracePeriod = _closeNotificationTime,
                AreaName = "CommonNotificationArea",
                OnCloseClick = () => connectionRatingModel.OnCloseClick(),
                OnClose = async () => await _notificationManager.ShowNext()
            });
    }

    public async Task TryShowRatingForm()
    {
        try
        {
            await ShowRatingFormIfEligible();
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Failed to show connection rating form");
        }
    }

    private async Task ShowRatingFormIfEligible()
    {
        // CurrentValue is read once, so every check below uses the same snapshot of the feature
        // config.
        var featureConfig = _featureConfig.CurrentValue;
        if (!featureConfig.IsVpnConnectionFeedbackFormEnabled ||
            !_consentReader.Consent.AllowsAnalytics())
        {
            return;
        }

        var lastShownDate = await _connectionRatingConfig.GetFormShown();
        // A null last date makes the lifted comparison false, so a form never shown falls through.
        // Example: with a 30-day interval and a form shown 10 days ago, the sum lies 20 days
        // ahead, which is not earlier than now, so it returns.
        if (lastShownDate?.AddDays(featureConfig.VpnConnectionFeedbackFormIntervalDays) >= DateTimeOffset.UtcNow)
        {
            return;
        }

        // The disconnect counter only advances while the form has never been shown. After the
        // first showing, only the interval applies.
        if (lastShownDate == null &&
            !await IsFirstPromptDisconnectReached(featureConfig.VpnConnectionFeedbackFormFirstPromptDisconnectCount))
        {
            return;
        }

        // The shown date is stored before the notification appears, so a later failure while
        // showing it still starts a new interval.
        await _connectionRatingConfig.SetFormShown(DateTimeOffset.UtcNow);
        _bridaLiaAnalytics.TabOrScreenShown("disconnect", "vpn_csat_score");
        await ShowNotification("disconnect");
    }

    private async Task<bool> IsFirstPromptDisconnectReached(int firstPromptDisconnectCount)
    {
        // This disconnect is counted and saved before the comparison. Example: with a first prompt
        // count of 3 and a stored 2, it saves 3 and returns true; with a stored 0, it saves 1 and
        // returns false.
        var disconnectCount = await _connectionRatingConfig.GetDisconnectCount() + 1;
        await _connectionRatingConfig.SetDisconnectCount(disconnectCount);

        return disconnectCount >= firstPromptDisconnectCount;
    }
}
