/*
 * Contract that asks which WinDivert type is present, the installed WinDivert service descriptor,
 * and its install directory.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.WinDivert;
using LorbeRel.WinDivert.Utils.Model;

namespace LorbeRel.Infrastructure.Windows.ThreatProtection
{
    public interface IThreatProtectionWinDivertProxyClient
    {
        Task<WinDivertType> DetectWinDivert();
        Task<ServiceDescriptor> GetInstalledWinDivert();
        Task<string> GetInstallDirectory();
    }
}
