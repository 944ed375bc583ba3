/*
 * Forwards three WinDivert queries to the injected IThreatProtectionWinDivertGrpc interface: the
 * detected WinDivert type, the install directory, and the installed WinDivert service descriptor.
 * Unlike the WFP client, it has no retry policy or default values, so results and exceptions come
 * back unchanged.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.WinDivert;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;
using LorbeRel.WinDivert.Utils.Model;
using LorbeRel.ServiceProxy.ThreatProtection;

namespace LorbeRel.Infrastructure.ThreatProtection
{
    public class ThreatProtectionWinDivertProxyClient : IThreatProtectionWinDivertProxyClient
    {
        /// <summary>
        /// Injected directly rather than obtained through pipe discovery.
        /// </summary>
        private readonly IThreatProtectionWinDivertGrpc _threatProtectionWinDivertGrpc;

        public ThreatProtectionWinDivertProxyClient(IThreatProtectionWinDivertGrpc threatProtectionWinDivertGrpc)
        {
            _threatProtectionWinDivertGrpc = threatProtectionWinDivertGrpc;
        }

        public async Task<WinDivertType> DetectWinDivert()
        {
            return await _threatProtectionWinDivertGrpc.DetectWinDivert();
        }

        public async Task<string> GetInstallDirectory()
        {
            return await _threatProtectionWinDivertGrpc.GetInstallDirectory();
        }

        public async Task<ServiceDescriptor> GetInstalledWinDivert()
        {
            return await _threatProtectionWinDivertGrpc.GetInstalledWinDivert();
        }
    }
}
