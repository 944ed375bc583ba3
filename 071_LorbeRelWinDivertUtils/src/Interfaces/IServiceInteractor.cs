/*
 * Lists, finds and removes device-driver services, and reports them as ServiceDescriptor snapshots
 * rather than live controllers.
 */
using System;
using System.ServiceProcess;
using LorbeRel.WinDivert.Utils.Model;

namespace LorbeRel.WinDivert.Utils.Interfaces
{
	public interface IServiceInteractor
	{
		ServiceDescriptor[] GetMachineDevices();
		ServiceDescriptor GetMachineDevice(Func<ServiceController, bool> predicate);
		void RemoveDevice(string name);
	}
}
