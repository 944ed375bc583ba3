using LorbeRel.Core.Enums;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.SecurityScore
{
    /// <summary>  Security score feature interface representing ability to perform MFA activation service</summary>
    public interface IMFASecurityFeature : ISecurityFeature
    {
        /// <summary>
        /// Only asks for a refresh; no status is returned.
        /// </summary>
        Task AskToRefreshMFAStatus();

        /// <summary>
        /// The deep-link type selects which MFA link is opened.
        /// </summary>
        Task OpenMFALink(MFADeepLinkType deepLinkType);
    }
}
