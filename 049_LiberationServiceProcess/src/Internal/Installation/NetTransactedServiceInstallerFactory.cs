/*
 * Builds a TransactedInstaller holding a ServiceInstaller and a ServiceProcessInstaller. The
 * ServiceInstaller carries the name, display name, description and start mode, and the
 * ServiceProcessInstaller carries the account. It also attaches an install context that names the
 * log file and the executable to register. Start mode and account each accept one value, and any
 * other option makes Create throw NotSupportedException.
 */
using System.Configuration.Install;
using System.ServiceProcess;
using Liberation.Configuration;
using Liberation.Shared;
using Liberation.ServiceProcess;

namespace Liberation.ServiceProcess.Internal.Installation
{
	using System;

	internal class NetTransactedServiceInstallerFactory
    {
		public Installer Create(ServiceInstallOptions options, string alternativePath = null)
		{
			return new TransactedInstaller
                       {
			    Installers =
			    {
				    new System.ServiceProcess.ServiceInstaller
                        {
					    ServiceName = options.ServiceName,
					    DisplayName = options.DisplayName,
                        Description = options.Description,
					    StartType = GetServiceStartMode(options)
				    },

				    new System.ServiceProcess.ServiceProcessInstaller
                        {
				        Account = GetServiceAccountType(options)
				    }
			    },
                Context = CreateInstallContext(options, alternativePath)
            };
		}

        private static InstallContext CreateInstallContext(ServiceInstallOptions options, string alternativePath = null)
        {
            // The log file is named after the service, so a service named MySvc logs to
            // MySvc.install.log; the null argument supplies no command-line parameters.
            var context = new InstallContext(options.ServiceName + ".install.log", null);
            if (SandboxAssembliesCache.EntryAssembly == null)
            {
                throw new ServiceHostRunnerException("Entry assembly not found");
            }
            // The installers read the executable path from the assemblypath parameter, and a null,
            // empty or whitespace alternativePath falls back to the cached entry assembly
            // location.
            context.Parameters["assemblypath"] = 
                (alternativePath.IsNullOrWhiteSpace()
                    ? SandboxAssembliesCache.EntryAssemblyLocation()
                    : alternativePath);
            return context;
        }

        private static ServiceStartMode GetServiceStartMode(ServiceInstallOptions options)
		{
			if (options.StartAutomatically)
			{
				return ServiceStartMode.Automatic;
			}

            throw new NotSupportedException("Only ServiceStartMode.Automatic is supported");
        }

		private static System.ServiceProcess.ServiceAccount GetServiceAccountType(ServiceInstallOptions options)
		{
			if (options.RunAsLocalSystem)
			{
				return System.ServiceProcess.ServiceAccount.LocalSystem;
			}

            throw new NotSupportedException("Only ServiceAccount.LocalSystem is supported");
		}
	}
}
