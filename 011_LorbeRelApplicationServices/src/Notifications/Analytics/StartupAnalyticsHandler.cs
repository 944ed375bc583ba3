/*
 * Reports how long the application took to start, once, after the first startup-complete event,
 * whether the user lands on the home screen (logged in) or the login screen (logged out). The
 * trigger is automatic when the startup arguments say auto-start and manual otherwise. On an
 * auto-start a second app-start event is sent with the user-logon start point. That event is timed
 * from user logon, and the time is set to zero if the screen is still locked. Two flags guard the
 * two reports so that repeated startup events do not send them again.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using moose.bridalia;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.Messages.Login;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Infrastructure.AppSessionInfo;
using FendaTo.BridaLia.Enums;
using FendaTo.BridaLia.Interfaces;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Application.Services.Notifications.Analytics;

public class StartupAnalyticsHandler :
    IEventHandler<ApplicationSuccessfullyStartedWithUserLoggedIn>,
    IEventHandler<ApplicationSuccessfulyStartedWithUserLoggedOut>
{
    private readonly IAppHealthStatisticsProvider _appHealthStatistics;
    private readonly ILogger<StartupAnalyticsHandler> _logger;
    private readonly ILockScreenDetector _lockScreenDetector;
    private readonly IBridaLiaServiceQualityEvents _bridaLiaServiceQualityEvents;
    private readonly IStartupArgumentsAccessor _startupArgumentsAccessor;
    /// <summary>
    /// Starts at 0 and becomes 1 once the normal app-start report is claimed. It is an int so that
    /// Interlocked.CompareExchange can set it atomically.
    /// </summary>
    private int _appStartAnalyticsSent;
    private bool _logonAnalyticsSent;

    public StartupAnalyticsHandler(
        IAppHealthStatisticsProvider appHealthStatistics,
        ILogger<StartupAnalyticsHandler> logger,
        ILockScreenDetector lockScreenDetector,
        IBridaLiaServiceQualityEvents bridaLiaServiceQualityEvents,
        IStartupArgumentsAccessor startupArgumentsAccessor)
    {
        _appHealthStatistics = appHealthStatistics;
        _logger = logger;
        _lockScreenDetector = lockScreenDetector;
        _bridaLiaServiceQualityEvents = bridaLiaServiceQualityEvents;
        _startupArgumentsAccessor = startupArgumentsAccessor;
    }

    public Task Handle(ApplicationSuccessfullyStartedWithUserLoggedIn message, CancellationToken cancellationToken)
    {
        return ReportStartupMetrics(BridaliaFinishScreen.Home);
    }

    public Task Handle(ApplicationSuccessfulyStartedWithUserLoggedOut message, CancellationToken cancellationToken)
    {
        return ReportStartupMetrics(BridaliaFinishScreen.Login);
    }

    private Task ReportStartupMetrics(BridaliaFinishScreen finishScreen)
    {
        // The same AutoStart flag decides both the trigger and whether the logon report is sent.
        var trigger = _startupArgumentsAccessor.Arguments.AutoStart
            ? EventTrigger.AutomaticSplashScreen
            : EventTrigger.Manual;

        ReportAppStartDurationOnce(finishScreen, trigger);

        if (_startupArgumentsAccessor.Arguments.AutoStart)
        {
            ReportAutoStartFromLogonOnce(finishScreen, trigger);
        }

        return Task.CompletedTask;
    }

    private void ReportAppStartDurationOnce(BridaliaFinishScreen finishScreen, EventTrigger trigger)
    {
        // CompareExchange sets the flag to 1 only if it was 0 and returns the old value, so only
        // the first caller goes on, even when both startup events are handled at the same time.
        // Later calls return early, and the finish screen from the first event is the one
        // reported.
        if (Interlocked.CompareExchange(ref _appStartAnalyticsSent, 1, 0) == 1)
        {
            return;
        }

        var appStartupTime = _appHealthStatistics.AppStartupTimeInMilliSeconds();
        _logger.LogInformation("App startup reported by {Trigger} to {FinishScreen} in {DurationMs} ms", trigger, finishScreen, appStartupTime);
        _bridaLiaServiceQualityEvents.AppStart(
            appStartupTime,
            trigger,
            BridaliaStartPoint.Normal,
            finishScreen);
    }

    private void ReportAutoStartFromLogonOnce(BridaliaFinishScreen finishScreen, EventTrigger trigger)
    {
        if (_logonAnalyticsSent)
        {
            return;
        }

        _logonAnalyticsSent = true;
        var appStartupTime = CalculateLogonDuration();
        _logger.LogInformation("User logon startup reported to {FinishScreen} in {DurationMs} ms", finishScreen, appStartupTime);

        _bridaLiaServiceQualityEvents.AppStart(
            appStartupTime,
            trigger,
            BridaliaStartPoint.UserLogon,
            finishScreen);
    }

    private int CalculateLogonDuration()
    {
        var durationInSeconds = _appHealthStatistics.AppStartupTimeFromUserLogonInSeconds();

        // If the workstation is locked or the logon UI is running, zero is returned and the
        // measured seconds appear only in the log.
        if (_lockScreenDetector.IsWorkstationLocked() || _lockScreenDetector.IsLogonUiRunning())
        {
            _logger.LogInformation(
                "Screen still locked during startup, resetting logon duration. Original: {OriginalDurationSeconds} seconds",
                durationInSeconds);
            return 0;
        }

        // Converts seconds to milliseconds to match the normal app-start report; for example, 12
        // seconds gives 12000.
        return (int)TimeSpan.FromSeconds(durationInSeconds).TotalMilliseconds;
    }
}
