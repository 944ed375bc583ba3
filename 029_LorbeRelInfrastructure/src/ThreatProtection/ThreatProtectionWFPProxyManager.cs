/*
 * Exposes the WFP proxy client behind a Core-level interface. Each method forwards directly to the
 * matching client call and adds no logic of its own, so results and exceptions come straight from
 * the client.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;

namespace LorbeRel.Infrastructure.ThreatProtection
{
    public class ThreatProtectionWFPProxyManager : IThreatProtectionWFPProxyManager
    {
        private readonly IThreatProtectionWFPProxyClient _threatProtectionWFPProxyClient;

        public ThreatProtectionWFPProxyManager(IThreatProtectionWFPProxyClient threatProtectionWFPProxyClient)
        {
            _threatProtectionWFPProxyClient = threatProtectionWFPProxyClient;
        }

        public async Task DisableThreatProtectionWFPRule()
        {
            await _threatProtectionWFPProxyClient.DisableThreatProtectionWFPRule();
        }

        /// <summary>
        /// The boolean result is whatever the client returns; this class does not retry or change
        /// it.
        /// </summary>
        public async Task<bool> EnableThreatProtectionWFPRule()
        {
            return await _threatProtectionWFPProxyClient.EnableThreatProtectionWFPRule();
        }

        /// <summary>
        /// Any waiting done by the client, such as retries, is passed straight on to the caller of
        /// this method.
        /// </summary>
        public async Task<bool> IsServiceRunning()
        {
            return await _threatProtectionWFPProxyClient.IsServiceRunning();
        }
    }
}
