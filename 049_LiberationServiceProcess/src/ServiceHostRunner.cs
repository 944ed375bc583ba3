/*
 * Turns command-line arguments and a configuration callback into a running, installed or
 * controlled service. It wires the dispatcher and its collaborators, runs the callback against
 * fresh install and instance options, validates both, and only then dispatches. An invalid
 * configuration throws ServiceHostRunnerException listing the collected errors. The internal
 * overload takes the console and service runners as arguments instead of creating them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Liberation.Shared;
using Liberation.ServiceProcess.Internal;
using Liberation.ServiceProcess.Internal.Host;
using Liberation.ServiceProcess.Internal.Installation;

namespace Liberation.ServiceProcess
{
	public static class ServiceHostRunner
	{
		public static void Run(string[] args, Action<ServiceHostConfiguration> configurationAction)
		{
			var hostApplicationFactory = new HostApplicationFactory();
			var consoleApplicationRunner = new ConsoleApplicationRunner(hostApplicationFactory);
			var serviceApplicationRunner = new ServiceApplicationRunner(hostApplicationFactory);

            Run(args, configurationAction, consoleApplicationRunner, serviceApplicationRunner);
		}

        internal static void Run(string[] args, Action<ServiceHostConfiguration> configurationAction, ConsoleApplicationRunner consoleApplicationRunner, ServiceApplicationRunner serviceApplicationRunner)
        {
            var serviceCommandDispatcher = CreateServiceCommandDispatcher(consoleApplicationRunner, serviceApplicationRunner);
            var hostOptions = ApplyConfiguration(configurationAction);
            // Validation runs before dispatch, so no install, start or console run happens with a
            // missing name, description or display name.
            EnsureHostOptionsValid(hostOptions);

            serviceCommandDispatcher.Dispatch(args, hostOptions.InstallOptions, hostOptions.InstanceOptions);
        }

	    private static HostOptions ApplyConfiguration(Action<ServiceHostConfiguration> configurationAction)
	    {
	        var installOptions = new ServiceInstallOptions();
	        var instanceOptions = new HostInstanceOptions();

	        var configuration = new ServiceHostConfiguration(installOptions, instanceOptions);
            // The callback fills the two option objects through the configuration, and they are
            // wrapped only after it returns.
            configurationAction.Invoke(configuration);

	        var opts = new HostOptions
	                   {
	                       InstallOptions = installOptions,
	                       InstanceOptions = instanceOptions
	                   };
	        return opts;
	    }

        private static void EnsureHostOptionsValid(HostOptions options)
        {
	        List<string> errors;
	        if (options.Validate(out errors) == false)
	            throw new ServiceHostRunnerException(
	                "Service host configuration is invalid. Errors: " + string.Join(",", errors));
	    }

	    private class HostOptions
	    {
	        public ServiceInstallOptions InstallOptions { get; set; }
	        public HostInstanceOptions InstanceOptions { get; set; }

	        public bool Validate(out List<string> errors)
	        {
	            List<string> installOptionsErrors, instanceOptionsErrors;
	            // The non-short-circuiting & runs both Validate calls, so errors from both option
	            // sets are gathered even when the first set fails.
	            var result = InstallOptions.Validate(out installOptionsErrors) &
	                         InstanceOptions.Validate(out instanceOptionsErrors);
	            // Union also drops duplicate messages, so two identical errors appear once.
	            errors = installOptionsErrors.Union(instanceOptionsErrors).ToList();
	            return result;
            }
	    }

        private static ServiceCommandDispatcher CreateServiceCommandDispatcher(
	        ConsoleApplicationRunner consoleApplicationRunner, 
	        ServiceApplicationRunner serviceApplicationRunner)
	    {
            // One ServiceStarter is shared by the installer, which starts the service after
            // commit, and by the dispatcher, which handles --start and --restart.
            var serviceStarter = new Liberation.ServiceProcess.Internal.Commands.ServiceStarter();
		    return new ServiceCommandDispatcher(
		        new TransactedServiceInstaller(new NetTransactedServiceInstallerFactory(), serviceStarter),
		        consoleApplicationRunner,
		        serviceApplicationRunner,
		        serviceStarter);
	    }
	}
}
