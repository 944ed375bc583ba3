using System.ServiceProcess;

namespace LorbeRel.Service.ThreatProtection;

/// <summary>
/// The installed Windows services.
/// </summary>
public interface IServiceControllerWrapper
{
    ServiceController[] GetServices();
}
