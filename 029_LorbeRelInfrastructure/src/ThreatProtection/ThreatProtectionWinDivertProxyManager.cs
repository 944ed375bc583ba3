/*
 * Exposes the WinDivert proxy client behind the Core-level IThreatProtectionWinDivertProxyManager
 * interface. Each of the three queries is forwarded unchanged to the client, with no caching,
 * retry or error handling, so results and exceptions reach the caller exactly as the client
 * returns them.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.WinDivert;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;
using LorbeRel.WinDivert.Utils.Model;

namespace LorbeRel.Infrastructure.ThreatProtection
{
    public class ThreatProtectionWinDivertProxyManager : IThreatProtectionWinDivertProxyManager
    {
        private readonly IThreatProtectionWinDivertProxyClient _threatProtectionWinDivertProxyClient;

        public ThreatProtectionWinDivertProxyManager(IThreatProtectionWinDivertProxyClient threatProtectionWinDivertProxyClient)
        {
            _threatProtectionWinDivertProxyClient = threatProtectionWinDivertProxyClient;
        }

        /// <summary>
        /// Reports which WinDivert type the client detects.
        /// </summary>
        public async Task<WinDivertType> DetectWinDivert()
        {
            return await _threatProtectionWinDivertProxyClient.DetectWinDivert();
        }

        public async Task<string> GetInstallDirectory()
        {
            return await _threatProtectionWinDivertProxyClient.GetInstallDirectory();
        }

        /// <summary>
        /// Returns the client's ServiceDescriptor for the installed WinDivert unchanged.
        /// </summary>
        public async Task<ServiceDescriptor> GetInstalledWinDivert()
        {
            return await _threatProtectionWinDivertProxyClient.GetInstalledWinDivert();
        }
    }
}
