using LorbeRel.Core.Models.Vpn;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.SecurityScore
{
    /// <summary>  Security score feature interface representing ability to perform VPN connection </summary>
    public interface IConnectToVPNSecurityFeature : ISecurityFeature
    {
        /// <summary>
        /// Callers pass a string naming where the connect was started from.
        /// </summary>
        Task Connect(string calledFrom);

        /// <summary>
        /// Reads the current VPN state for this feature.
        /// </summary>
        Task<VpnState> GetVpnState();
    }
}
