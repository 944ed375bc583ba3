/*
 * WCF contract with the same three WinDivert queries as the plain interface, each request-reply,
 * so the caller awaits the result.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using LorbeRel.Core.Models.WinDivert;
using LorbeRel.WinDivert.Utils.Model;

namespace LorbeRel.ServiceProxy.ThreatProtection
{
    [ServiceContract]
    public interface IThreatProtectionWinDivertProxy
    {
        [OperationContract(IsOneWay = false)]
        Task<WinDivertType> DetectWinDivert();

        /// <summary>
        /// May return null instead of a descriptor.
        /// </summary>
        [OperationContract(IsOneWay = false)]
        Task<ServiceDescriptor?> GetInstalledWinDivert();

        [OperationContract(IsOneWay = false)]
        Task<string?> GetInstallDirectory();
    }
}
