using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.ThreatProtection.Interfaces
{
    /// <summary>
    /// IPC client for the threat protection service's utilities.
    /// </summary>
    public interface IUtilitiesIpcClient
    {
        /// <summary>
        /// Turns on the service's process diagnostics monitoring.
        /// </summary>
        Task MonitorProcessDiagnostics();
    }
}
