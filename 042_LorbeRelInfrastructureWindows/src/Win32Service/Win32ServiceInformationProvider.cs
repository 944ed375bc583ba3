using System;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Shared;

namespace LorbeRel.Infrastructure.Windows.Win32Service
{
    public class Win32ServiceInformationProvider : IServiceInformationProvider
    {
        private const string ServiceExeName = "lorberel-service.exe";

        public bool IsServiceRunning(string serviceName)
        {
            var serviceStatus = GetServiceStatus(serviceName);
            return serviceStatus == ServiceStatus.Running;
        }

        public bool IsServiceInstalled(string serviceName)
        {
            // Compares the full list of names case-insensitively using ContainsIgnoringCase over
            // the sequence.
            return ServiceController.GetServices().Select(s => s.ServiceName).ContainsIgnoringCase(serviceName);
        }

        public ServiceStatus GetServiceStatus(string serviceName)
        {
            // Takes the service whose name equals the given one, ignoring case. If no service
            // matches, service is null and the switch falls to NotRunning.
            var service = ServiceController.GetServices().FirstOrDefault(s => s.ServiceName.EqualsIgnoringCase(serviceName));

            switch (service?.Status)
            {
                case ServiceControllerStatus.Running:
                    return ServiceStatus.Running;
                // Continue-pending is reported as Starting alongside start-pending. Every other
                // state, including Paused and StopPending, maps to NotRunning.
                case ServiceControllerStatus.StartPending:
                case ServiceControllerStatus.ContinuePending:
                    return ServiceStatus.Waiting;
                default:
                    return ServiceStatus.Stopped;
            }
        }

        /// <summary>
        /// A service that is not there reads as Stopped.
        /// </summary>
        public ServiceControllerStatus GetServiceControllerStatus(string serviceName)
        {
            var service = ServiceController.GetServices().FirstOrDefault(s => s.ServiceName.EqualsIgnoringCase(serviceName));
            return service?.Status ?? ServiceControllerStatus.Stopped;
        }

        public ServiceStartMode? GetServiceStartMode(string serviceName)
        {
            var service = ServiceController.GetServices().FirstOrDefault(s => s.ServiceName.EqualsIgnoringCase(serviceName));
            return service?.StartType;
        }

        /// <summary>
        /// The service executable is installed beside the app's own.
        /// </summary>
        public string GetServiceExePath()
        {
            return Path.Combine(AppContext.BaseDirectory, ServiceExeName);
        }
    }
}
