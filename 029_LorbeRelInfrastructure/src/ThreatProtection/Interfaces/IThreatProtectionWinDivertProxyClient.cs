/*
 * Async contract for WinDivert lookups: the detected WinDivert type, its install directory and the
 * installed service's descriptor.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.WinDivert;
using LorbeRel.WinDivert.Utils.Model;

namespace LorbeRel.Infrastructure.ThreatProtection.Interfaces
{
    public interface IThreatProtectionWinDivertProxyClient
    {
        Task<WinDivertType> DetectWinDivert();
        Task<string> GetInstallDirectory();
        Task<ServiceDescriptor> GetInstalledWinDivert();
    }
}
