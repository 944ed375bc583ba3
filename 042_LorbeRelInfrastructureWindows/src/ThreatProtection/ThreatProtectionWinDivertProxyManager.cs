/*
 * Implements IThreatProtectionWinDivertProxyManager by forwarding each WinDivert query unchanged
 * to the WinDivert proxy client and returning its result. No caching or error handling is added,
 * so the client's fallback values reach the caller as they are.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.WinDivert;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.WinDivert.Utils.Model;

namespace LorbeRel.Infrastructure.Windows.ThreatProtection
{
    public class ThreatProtectionWinDivertProxyManager : IThreatProtectionWinDivertProxyManager
    {
        private readonly IThreatProtectionWinDivertProxyClient _threatProtectionWinDivertProxyClient;

        public ThreatProtectionWinDivertProxyManager(IThreatProtectionWinDivertProxyClient threatProtectionWinDivertProxyClient)
        {
            _threatProtectionWinDivertProxyClient = threatProtectionWinDivertProxyClient;
        }

        public async Task<WinDivertType> DetectWinDivert()
        {
            return await _threatProtectionWinDivertProxyClient.DetectWinDivert().ConfigureAwait(false);
        }
        
        public async Task<ServiceDescriptor?> GetInstalledWinDivert()
        {
            return await _threatProtectionWinDivertProxyClient.GetInstalledWinDivert().ConfigureAwait(false);
        }
        
        public async Task<string?> GetInstallDirectory()
        {
            // The result can be null or an empty string when the lookup fails, depending on which
            // transport the client used.
            return await _threatProtectionWinDivertProxyClient.GetInstallDirectory().ConfigureAwait(false);
        }
    }
}
