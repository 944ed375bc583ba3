using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    public interface IUtilitiesClient
    {
        /// <summary>
        /// Turns on the service's process diagnostics monitoring.
        /// </summary>
        Task MonitorProcessDiagnostics();
    }
}
