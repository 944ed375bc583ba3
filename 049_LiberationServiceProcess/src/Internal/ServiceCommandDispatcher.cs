/*
 * Chooses what the process does from its arguments and from whether it runs interactively.
 * Interactively, the first matching switch wins, checked in the order --install, --uninstall,
 * --start, --restart, and anything else goes to the console runner. A non-interactive process runs
 * as a service.
 */
using System;
using Liberation.Shared;
using Liberation.ServiceProcess.Internal.Commands;
using Liberation.ServiceProcess.Internal.Host;
using Liberation.ServiceProcess.Internal.Installation;

namespace Liberation.ServiceProcess.Internal
{
	internal sealed class ServiceCommandDispatcher
	{
		private readonly TransactedServiceInstaller _serviceInstaller;
		private readonly ConsoleApplicationRunner _consoleApplicationRunner;
		private readonly ServiceApplicationRunner _serviceApplicationRunner;
        private readonly ServiceStarter _serviceStarter;

		public ServiceCommandDispatcher(
            TransactedServiceInstaller serviceInstaller,
			ConsoleApplicationRunner consoleApplicationRunner,
			ServiceApplicationRunner serviceApplicationRunner,
			ServiceStarter serviceStarter)
		{
			_serviceInstaller = serviceInstaller;
			_consoleApplicationRunner = consoleApplicationRunner;
			_serviceApplicationRunner = serviceApplicationRunner;
			_serviceStarter = serviceStarter;
		}

		public void Dispatch(string[] args, ServiceInstallOptions installOptions, HostInstanceOptions instanceOptions)
		{
		    string pathArgument = null;
            // The second argument, if present, becomes the alternative executable path for install
            // and uninstall, e.g. args {"--install", "C:\\app\\svc.exe"}. It is taken whatever
            // switch is given.
            if (args.Length > 1)
            {
                pathArgument = args[1];
            }
			if (Environment.UserInteractive)
			{
				// Switches must equal a whole argument ignoring case, so --INSTALL matches but
				// --install=x does not.
				if (args.ContainsIgnoringCase("--install"))
				{
					_serviceInstaller.Install(installOptions, pathArgument);
					return;
				}
				
				if(args.ContainsIgnoringCase("--uninstall"))
				{
					_serviceInstaller.Uninstall(installOptions, pathArgument);
					return;
				}
				
				if(args.ContainsIgnoringCase("--start"))
				{
					_serviceStarter.Start(installOptions.ServiceName);
					return;
				}
				
				if(args.ContainsIgnoringCase("--restart"))
				{
					_serviceStarter.Restart(installOptions.ServiceName);
					return;
				}

				_consoleApplicationRunner.Run(instanceOptions);
			}
			else
			{
				_serviceApplicationRunner.Run(instanceOptions);
			}
		}
	}
}
