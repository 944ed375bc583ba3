/*
 * Forwards to the static ServiceController.GetServices so that service lookup sits behind an
 * interface.
 */
using System.ServiceProcess;

namespace LorbeRel.Service.ThreatProtection;

public class ServiceControllerWrapper : IServiceControllerWrapper
{
    public ServiceController[] GetServices()
    {
        return ServiceController.GetServices();
    }
}
