/*
 * Handles the two startup-completed events, one with a user logged in and one with the user logged
 * out. Each handler logs the startup time in seconds, sends a developer analytics event in
 * milliseconds, and reports a quality app-start event tagged Automatic or User from the startup
 * arguments. When autostart is enabled, both paths go on to send the time measured from user
 * logon. An instance flag keeps that logon event from being sent more than once by this handler.
 * The logon value is sent as zero while the workstation is locked or the logon UI is running.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia;
using BrareVan.FendaTo.BridaLia.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.Messages.Login;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Infrastructure.AppSessionInfo;
using FendaTo.BridaLia.Interfaces;
using FendaTo.BridaLia.Enums;
using FendaTo.Core.Interfaces;
using LogLevel = Microsoft.Extensions.Logging.LogLevel;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;

namespace LorbeRel.Application.Services.Notifications.Analytics;

public class UptimeAnalyticsHandler :
    IEventHandler<ApplicationSuccessfullyStartedWithUserLoggedIn>,
    IEventHandler<ApplicationSuccessfulyStartedWithUserLoggedOut>
{
	/// <summary>
	/// Shared by both handlers, so whichever path first reaches the logon step with autostart
	/// enabled sends the event, and later calls only log.
	/// </summary>
	private bool _logonAnalyticsSent;
	private readonly IAppHealthStatisticsProvider _appHealthStatistics;
	private readonly ILogger<UptimeAnalyticsHandler> _logger;
	private readonly IAppStartupManager _appStartupManager;
	private readonly ILockScreenDetector _lockScreenDetector;
	private readonly IDeveloperAnalytics _developerAnalytics;
	private readonly IBridaLiaServiceQualityEvents _bridaLiaServiceQualityEvents;
	private readonly IStartupArgumentsAccessor _startupArgumentsAccessor;

	public UptimeAnalyticsHandler(
		IAppHealthStatisticsProvider appHealthStatistics,
		ILogger<UptimeAnalyticsHandler> logger,
		IAppStartupManager appStartupManager,
		ILockScreenDetector lockScreenDetector,
		IDeveloperAnalytics developerAnalytics,
		IBridaLiaServiceQualityEvents bridaLiaServiceQualityEvents,
		IStartupArgumentsAccessor startupArgumentsAccessor)
	{
		_appHealthStatistics = appHealthStatistics;
		_logger = logger;
		_appStartupManager = appStartupManager;
		_lockScreenDetector = lockScreenDetector;
		_developerAnalytics = developerAnalytics;
		_bridaLiaServiceQualityEvents = bridaLiaServiceQualityEvents;
		_startupArgumentsAccessor = startupArgumentsAccessor;
	}

	public async Task Handle(ApplicationSuccessfullyStartedWithUserLoggedIn message, CancellationToken cancellationToken)
	{
		int startupTime = _appHealthStatistics.AppStartupTimeInSeconds();
		int startupTimeMs = _appHealthStatistics.AppStartupTimeInMilliSeconds();
		_logger.LogInformation(
			"Application successfully started by {actor}, with user logged in, time in seconds: {startupTime}",
			AppAutoStarted() ? "App" : "User",
			startupTime);

		// The event name differs from the logged-out path ("app_startup_to_login_view_ms"), which
		// keeps the two startup routes apart in analytics.
		_developerAnalytics.SendDeveloperAnalyticsEvent("app_startup_ms", LogLevel.Information, value: startupTimeMs);

		// Quality events take milliseconds, as the developer event above does, unlike the log.
		_bridaLiaServiceQualityEvents.AppStart(startupTimeMs, AppAutoStarted() ? EventTrigger.Automatic : EventTrigger.User);

		// Logon-relative timing is reported only when autostart is enabled. Otherwise the handler
		// ends after the startup events.
		if (!_appStartupManager.IsAutoStartEnabled())
		{
			return;
		}

		await SendAppStartupFromLogonAnalytics();
	}

	/// <summary>
	/// This handler is not async. It returns the logon task directly, or a completed task on the
	/// early exit.
	/// </summary>
	public Task Handle(ApplicationSuccessfulyStartedWithUserLoggedOut message, CancellationToken cancellationToken)
	{
		int startupTime = _appHealthStatistics.AppStartupTimeInSeconds();
		int startupTimeMs = _appHealthStatistics.AppStartupTimeInMilliSeconds();
		_logger.LogInformation(
			"Application successfully started by {actor}, with user logged out, time in seconds: {startupTime}",
			AppAutoStarted() ? "App" : "User",
			startupTime);

		_developerAnalytics.SendDeveloperAnalyticsEvent("app_startup_to_login_view_ms", LogLevel.Information, value: startupTimeMs);

		_bridaLiaServiceQualityEvents.AppStart(startupTimeMs, AppAutoStarted() ? EventTrigger.Automatic : EventTrigger.User);

		if (!_appStartupManager.IsAutoStartEnabled())
		{
			return Task.CompletedTask;
		}

		return SendAppStartupFromLogonAnalytics();
	}

	private Task SendAppStartupFromLogonAnalytics()
	{
		if (_logonAnalyticsSent)
		{
			_logger.LogInformation("Application start time from user logon analytics have already been sent.");
			return Task.CompletedTask;
		}

		// The value is read before the lock check so that the real figure still reaches the log
		// even when zero is sent.
		int value = _appHealthStatistics.AppStartupTimeFromUserLogonInSeconds();

		// Either check being true counts as locked. For example, 42 seconds is logged, but 0 is
		// sent to analytics.
		if (_lockScreenDetector.IsWorkstationLocked() || _lockScreenDetector.IsLogonUiRunning())
		{
			_logger.LogInformation("Application start time from user logon with screen still locked in seconds: {StartupTime}", value);
			value = 0;
		}
		else
		{
			_logger.LogInformation("Application start time from user logon in seconds: {StartupTime}", value);
		}

		_developerAnalytics.SendDeveloperAnalyticsEvent("app_startup_time_from_user_logon_seconds", LogLevel.Information, value: value);
		// The flag is set only after the send. If a call above throws, it stays false and a later
		// call tries again.
		_logonAnalyticsSent = true;

		return Task.CompletedTask;
	}

	/// <summary>
	/// This reads the startup arguments, not IsAutoStartEnabled, so the two can differ. If
	/// autostart is enabled but the user launched the app by hand, the trigger is User, yet the
	/// logon timing is still sent.
	/// </summary>
	private bool AppAutoStarted()
		=> _startupArgumentsAccessor.Arguments.AutoStart;
}
