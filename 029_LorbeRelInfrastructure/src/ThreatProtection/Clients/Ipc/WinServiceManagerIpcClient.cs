/*
 * Stops the threat protection service over its pipe; Stop goes through the base Command, so the
 * call is retried per the settings and a failed response is only logged.
 */
using System.Threading.Tasks;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;
using Microsoft.Extensions.Options;
using ThreatProtection.Contracts.Ipc;

namespace LorbeRel.Infrastructure.ThreatProtection.Clients.Ipc
{
    /// <summary>
    /// Asks the threat protection service to stop itself over its IWinServiceManagerIpc.
    /// </summary>
    public class WinServiceManagerIpcClient : ThreatProtectionIpcClientBase<IWinServiceManagerIpc>, IWinServiceManagerIpcClient
    {
        public WinServiceManagerIpcClient(IOptions<ThreatProtectionServerIpcCallsSettings> settings) : base(settings)
        {
        }

        public Task Stop()
        {
            // Exceptions still left after the last retry reach the caller.
            return Command(c => c.Stop());
        }
    }
}
