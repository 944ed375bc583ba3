/*
 * Asynchronously detects which WinDivert type is present, reads the installed one as a
 * ServiceDescriptor, and returns the install directory.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.WinDivert;
using LorbeRel.WinDivert.Utils.Model;

namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    public interface IThreatProtectionWinDivertProxyManager
    {
        Task<WinDivertType> DetectWinDivert();
        Task<ServiceDescriptor> GetInstalledWinDivert();
        Task<string> GetInstallDirectory(); 
    }
}
