/*
 * Exposes enabling and disabling of the threat protection WFP rule through
 * IThreatProtectionWFPProxyManager by forwarding each call unchanged to the WFP proxy client,
 * which deals with the transport.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.ThreatProtection;

namespace LorbeRel.Infrastructure.Windows.ThreatProtection
{
    public class ThreatProtectionWFPProxyManager : IThreatProtectionWFPProxyManager
    {
        private readonly IThreatProtectionWFPProxyClient _threatProtectionWFPProxyClient;

        public ThreatProtectionWFPProxyManager(IThreatProtectionWFPProxyClient threatProtectionWFPProxyClient)
        {
            _threatProtectionWFPProxyClient = threatProtectionWFPProxyClient;
        }

        public async Task EnableThreatProtectionWFPRule()
        {
            // Any exception from the client passes straight through; this class adds no handling
            // of its own.
            await _threatProtectionWFPProxyClient.EnableThreatProtectionWFPRule().ConfigureAwait(false);
        }

        public async Task DisableThreatProtectionWFPRule()
        {
            await _threatProtectionWFPProxyClient.DisableThreatProtectionWFPRule().ConfigureAwait(false);
        }
    }
}
