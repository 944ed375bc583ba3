/*
 * Wraps the static ServiceInstaller in an instance type, so callers can depend on
 * IServiceInstaller and receive a substitute. Each method forwards its arguments unchanged and
 * returns the static call's result. The wrapper adds no checks, catching or state, so any
 * exception from ServiceInstaller reaches the caller. UpdaterServiceHealthChecker, for example,
 * catches StartService failures itself.
 */
namespace LorbeRel.Service.HealthCheck
{
    public class ServiceInstallerWrapper : IServiceInstaller
    {
        public ServiceState GetServiceStatus(string serviceName)
        {
            return ServiceInstaller.GetServiceStatus(serviceName);
        }

        public void Install(string serviceName, string displayName, string fileName, string group, bool autoStart)
        {
            ServiceInstaller.Install(serviceName, displayName, fileName, group, autoStart);
        }

        public void InstallAndStart(string serviceName, string displayName, string fileName, string group, bool autoStart)
        {
            // A single static call, not Install followed by StartService on this wrapper.
            ServiceInstaller.InstallAndStart(serviceName, displayName, fileName, group, autoStart);
        }

        public bool ServiceIsInstalled(string serviceName)
        {
            return ServiceInstaller.ServiceIsInstalled(serviceName);
        }

        public void StartService(string serviceName)
        {
            ServiceInstaller.StartService(serviceName);
        }

        public void StopService(string serviceName)
        {
            ServiceInstaller.StopService(serviceName);
        }

        public bool ChangeServiceFilePath(string serviceName, string filePath)
        {
            return ServiceInstaller.ChangeServiceFilePath(serviceName, filePath);
        }

        public void Uninstall(string serviceName)
        {
            ServiceInstaller.Uninstall(serviceName);
        }
    }
}
