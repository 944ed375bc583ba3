/*
 * Queries WinDivert for the detected type, the installed service descriptor and the install
 * directory; the last two lookups may return null.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.WinDivert;
using LorbeRel.WinDivert.Utils.Model;

namespace LorbeRel.ServiceProxy.ThreatProtection
{
    public interface IThreatProtectionWinDivertGrpc
    {
        Task<WinDivertType> DetectWinDivert();

        Task<ServiceDescriptor?> GetInstalledWinDivert();

        Task<string?> GetInstallDirectory();
    }
}
