/*
 * Asks the threat protection service to start monitoring process memory allocation, using the base
 * class's Command helper. The call settings come from ThreatProtectionServerIpcCallsSettings.
 */
using System.Threading.Tasks;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;
using Microsoft.Extensions.Options;
using ThreatProtection.Contracts.Ipc;

namespace LorbeRel.Infrastructure.ThreatProtection.Clients.Ipc
{
    /// <summary>
    /// Turns on the threat protection service's process diagnostics over its IUtilitiesIpc.
    /// </summary>
    public class UtilitiesIpcClient : ThreatProtectionIpcClientBase<IUtilitiesIpc>, IUtilitiesIpcClient
    {
        /// <summary>
        /// The settings go to the base class, which makes the calls.
        /// </summary>
        public UtilitiesIpcClient(IOptions<ThreatProtectionServerIpcCallsSettings> settings) : base(settings)
        {
        }

        public Task MonitorProcessDiagnostics()
        {
            return Command(c => c.MonitorProcessMemoryAllocation());
        }
    }
}
