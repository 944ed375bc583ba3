using System.Threading.Tasks;
using DraviRel.Telio.Common;

namespace Liberation.Vpn.Telio.Management.Interfaces
{
    /// <summary>
    /// The telio instance shared by the tunnel and meshnet; its network manager is made once the
    /// tunnel's adapter exists.
    /// </summary>
    public interface ITelioBase
    {
        Task<INetworkManagement> TelioNetworkManager { get; }
        Task<ITelio> Telio { get; }
        /// <summary>
        /// Whether tunnel statuses carry the adapter's LUID.
        /// </summary>
        bool AdapterStatusByLuidEnabled { get; }
    }
}
