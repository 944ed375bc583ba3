/*
 * Controls services by name: start, stop, check whether one exists or is running, and read its
 * status. The status is nullable, so it may be absent.
 */
using System.ServiceProcess;

namespace ThreatProtectionService.Infrastructure.Windows
{
    public interface IWinServiceInteractor
    {
        public void Start(string serviceName);

        public void Stop(string serviceName);

        public bool ServiceIsRunning(string serviceName);

        public bool Exists(string serviceName);

        public ServiceControllerStatus? GetStatus(string serviceName);
    }
}
