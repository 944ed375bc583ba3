using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;

namespace LorbeRel.Infrastructure.ThreatProtection.Clients
{
    /// <summary>
    /// The threat protection service's utilities, over its IPC client (they have no TCP form).
    /// </summary>
    public class UtilitiesClient : IUtilitiesClient
    {
        private readonly IUtilitiesIpcClient _ipcClient;

        public UtilitiesClient(IUtilitiesIpcClient ipcClient)
        {
            _ipcClient = ipcClient;
        }

        public Task MonitorProcessDiagnostics()
        {
            return _ipcClient.MonitorProcessDiagnostics();
        }
    }
}
