/*
 * Keeps two named services in line with the user's AllowBackgroundProcesses setting. Toggling the
 * setting saves it and then sets each service's start type through the settings service client. On
 * application shutdown both services are stopped unless the saved setting allows them to keep
 * running.
 */
using LorbeRel.Core.Interfaces.Settings;
using Polly;
using Polly.Retry;
using System;
using LorbeRel.Core.Interfaces.Application;

namespace LorbeRel.Application.Core.Services.BackgroundProcess
{
	public class BackgroundProcessManager : IBackgroundProcessManager
	{
		private readonly IServiceSettingsManager _settingsServiceClient;
		private readonly IAppSettingsManager _settings;
		private readonly AsyncRetryPolicy<bool> _retryPolicy;
		private readonly TimeSpan _serviceStatusTimeout = TimeSpan.FromSeconds(5);
		public BackgroundProcessManager(IServiceSettingsManager settingsServiceClient, IAppSettingsManager settings, IApplicationEvents applicationEvents)
		{
			_settingsServiceClient = settingsServiceClient;
			_settings = settings;
			applicationEvents.ShutdownStarted += DispatcherOnShutdownStarted;
			// Retries only when the call returns false, with up to three more attempts, each after
			// a five-second wait, so one service gets at most four tries.
			_retryPolicy = Policy.HandleResult<bool>(false)
				.WaitAndRetryAsync(3, _ => _serviceStatusTimeout);
		}
		private void DispatcherOnShutdownStarted(object sender, EventArgs e)
		{
			if (_settings.Get().AllowBackgroundProcesses)
			{
				return;
			}

			// Both stop requests are started without being awaited, so the shutdown handler
			// returns at once.
			_ = _settingsServiceClient.StopService("PelmeVikService");
			_ = _settingsServiceClient.StopService("lorberel-service");
		}
		public void OnAllowBackgroundProcessesChanged(bool enabled)
		{
			_settings.Save((s) =>
			{
				s.AllowBackgroundProcesses = enabled;
			});

			// The setting is saved before the start types are changed, and neither retry chain is
			// awaited, so this method returns before any service is updated.
			_ = _retryPolicy.ExecuteAsync(() => _settingsServiceClient.SetStartType("lorberel-service", enabled));
			_ = _retryPolicy.ExecuteAsync(() => _settingsServiceClient.SetStartType("PelmeVikService", enabled));
		}
	}
}
