using System.ServiceProcess;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    /// <summary>
    /// Starts and stops the threat protection Windows service.
    /// </summary>
    public interface IThreatProtectionServiceRunner
    {
        bool IsRunningOrPending();
        Task OnBeforeShutdown();
        ServiceControllerStatus ServiceState();
        Task StartService(string version = "");
        Task StopService();
    }
}
