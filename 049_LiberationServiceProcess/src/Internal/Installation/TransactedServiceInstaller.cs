/*
 * Installs or uninstalls the service through an installer built by the factory, and starts the
 * service by name once an installation has been committed.
 */
using Liberation.ServiceProcess.Internal.Commands;

namespace Liberation.ServiceProcess.Internal.Installation
{
	using System.Collections;

	internal sealed class TransactedServiceInstaller
	{
		private readonly NetTransactedServiceInstallerFactory _installerFactory;
        private readonly ServiceStarter _serviceStarter;

        public TransactedServiceInstaller(NetTransactedServiceInstallerFactory installerFactory, ServiceStarter serviceStarter)
		{
			_installerFactory = installerFactory;
			_serviceStarter = serviceStarter;
		}

		public void Install(ServiceInstallOptions options, string alternativePath)
		{
			var installer = _installerFactory.Create(options, alternativePath);
			// The handler runs on Committed, so the start is attempted only after the installation
			// transaction has committed.
			installer.Committed += (s, e) => _serviceStarter.Start(options.ServiceName);
			installer.Install(new Hashtable());
		}

		public void Uninstall(ServiceInstallOptions options, string alternativePath)
		{
			var installer = _installerFactory.Create(options, alternativePath);
			installer.Uninstall(null);
		}
	}
}
