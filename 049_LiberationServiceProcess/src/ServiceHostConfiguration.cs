/*
 * Serves as the fluent configuration surface handed to the caller's configuration action. Each
 * method writes into the install options, the host instance options, or both, and the text setters
 * pass their values to Guard.NotEmpty first. Service<TService> opens a typed sub-configuration
 * over the same instance options.
 */
using System;
using Liberation.ServiceProcess.Internal.Host;
using Liberation.ServiceProcess.Internal.Installation;

namespace Liberation.ServiceProcess
{
	using Shared;

	public class ServiceHostConfiguration
	{
		private readonly ServiceInstallOptions _installOptions;
		private readonly HostInstanceOptions _instanceOptions;

		internal ServiceHostConfiguration(ServiceInstallOptions installOptions, HostInstanceOptions instanceOptions)
		{
			_installOptions = installOptions;
			_instanceOptions = instanceOptions;
		}

		public void Description(string description)
		{
			Guard.NotEmpty(description, "description");
			_installOptions.Description = description;
		}

		public void DisplayName(string displayName)
		{
			Guard.NotEmpty(displayName, "displayName");
			_installOptions.DisplayName = displayName;
		}

		public void ServiceName(string serviceName)
		{
			Guard.NotEmpty(serviceName, "serviceName");
			_installOptions.ServiceName = serviceName;
			// The service name is copied to HostName as well, which the console runner prints in
			// its startup message.
			_instanceOptions.HostName = serviceName;
		}

		public void StartAutomatically()
		{
			// This and RunAsLocalSystem only set true, which ServiceInstallOptions already holds
			// by default.
			_installOptions.StartAutomatically = true;
		}

		public void RunAsLocalSystem()
		{
			_installOptions.RunAsLocalSystem = true;
		}

		public void EnableConsoleMode()
		{
			_instanceOptions.ConsoleModeEnabled = true;
		}

		public void Service<TService>(Action<ServiceConfiguration<TService>> configurationAction) where TService : class
		{
			Guard.NotNull(configurationAction, "configurationAction");

			var config = new ServiceConfiguration<TService>(_instanceOptions);
			configurationAction.Invoke(config);
		}
	}
}
