/*
 * Declares queries about Windows services by name: running, installed, status, controller status
 * and a nullable start mode; GetServiceExePath takes no name.
 */
using System.ServiceProcess;
using LorbeRel.Core.Contracts.Models.Resiliency;

namespace LorbeRel.Core.Interfaces.Resiliency
{
    public interface IServiceInformationProvider
    {
        bool IsServiceRunning(string serviceName);
        bool IsServiceInstalled(string serviceName);
        ServiceStatus GetServiceStatus(string updaterServiceName);
        ServiceControllerStatus GetServiceControllerStatus(string serviceName);
        ServiceStartMode? GetServiceStartMode(string serviceName);
        string GetServiceExePath();
    }
}
