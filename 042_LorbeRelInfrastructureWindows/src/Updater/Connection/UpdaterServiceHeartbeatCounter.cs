/*
 * Counts runs of consecutive successes and failures, and sends an analytics event only when a run
 * flips, or when the very first result is a failure. Each call resets the opposite counter and
 * clears the first-try flag, so repeated results in a row send nothing.
 */
using Microsoft.Extensions.Logging;
using FendaTo.Core.Interfaces;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;

namespace LorbeRel.Infrastructure.Windows.Updater.Connection;

public class UpdaterServiceHeartbeatCounter : IUpdaterServiceHeartbeatCounter
{
	private readonly IDeveloperAnalytics _developerAnalytics;

	private int _successCount;

	private int _failureCount;

	/// <summary>
	/// Stays true until the first call of either kind, so an opening failure is reported even with
	/// no earlier successes.
	/// </summary>
	private bool _isFirstTry;

	public UpdaterServiceHeartbeatCounter(IDeveloperAnalytics developerAnalytics)
	{
		_developerAnalytics = developerAnalytics;
		_isFirstTry = true;
	}

	public void Success()
	{
		_successCount++;
		if (_failureCount > 0)
		{
			// Example: Fail, Fail, Success sends one event carrying 2.
			_developerAnalytics.SendDeveloperAnalyticsEvent("Updater service heartbeat succeeded after failures", LogLevel.Information, _failureCount, null);
		}
		_failureCount = 0;
		_isFirstTry = false;
	}

	public void Fail()
	{
		_failureCount++;
		if (_isFirstTry)
		{
			_developerAnalytics.SendDeveloperAnalyticsEvent("Initial updater service heartbeat failed", LogLevel.Error);
		}
		else if (_successCount > 0)
		{
			_developerAnalytics.SendDeveloperAnalyticsEvent("Updater service heartbeat failed after successful tries", LogLevel.Error, _successCount);
		}
		_successCount = 0;
		_isFirstTry = false;
	}
}
