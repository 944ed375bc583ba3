/*
 * Queries and uninstalls device-driver services through ServiceController.GetDevices, which lists
 * kernel and file-system drivers rather than ordinary services. Every call enumerates the devices
 * again, so results reflect the system at call time. RemoveDevice stops a running driver, then
 * deletes its service entry with a ServiceInstaller.
 */
using System;
using System.Configuration.Install;
using System.Linq;
using System.ServiceProcess;
using LorbeRel.WinDivert.Utils.Interfaces;
using LorbeRel.WinDivert.Utils.Model;

namespace LorbeRel.WinDivert.Utils
{
	public class ServiceInteractor : IServiceInteractor
	{
		public ServiceDescriptor[] GetMachineDevices() => ServiceController.GetDevices()
			.Select(l => new ServiceDescriptor(l.ServiceName, l.StartType.ToString(), l.Status.ToString()))
			.ToArray();

		public ServiceDescriptor GetMachineDevice(Func<ServiceController, bool> predicate)
		{
			var serviceController = ServiceController.GetDevices().FirstOrDefault(predicate);
			if (serviceController == null)
			{
				// A missing match yields an empty descriptor whose IsEmpty is true, never null.
				return new ServiceDescriptor();
			}
			return new ServiceDescriptor(serviceController.ServiceName, serviceController.StartType.ToString(),
				serviceController.Status.ToString());
		}

		public void RemoveDevice(string name)
		{
			// Names are compared ignoring case; if no device has this name, the method returns
			// without doing anything.
			var serviceController = ServiceController.GetDevices().FirstOrDefault(l => l.ServiceName.Equals(name, StringComparison.InvariantCultureIgnoreCase));
			if (serviceController == null)
			{
				return;
			}

			if (serviceController.Status != ServiceControllerStatus.Stopped)
			{
				serviceController.Stop();
				// Gives the driver up to five seconds to reach Stopped before uninstalling is
				// attempted.
				serviceController.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(5));
				if (serviceController.Status != ServiceControllerStatus.Stopped)
				{
					throw new System.TimeoutException(
						$"Timeout waiting on service '{serviceController.ServiceName}' to stop. Service status = {serviceController.Status}");
				}
			}

			// An empty InstallContext is enough for Uninstall to remove the service by name; the
			// controller is disposed first and not used afterwards.
			using var uninstaller = new ServiceInstaller();
			uninstaller.Context = new InstallContext();
			uninstaller.ServiceName = serviceController.ServiceName;
			serviceController.Dispose();
			uninstaller.Uninstall(null);
		}
	}
}
