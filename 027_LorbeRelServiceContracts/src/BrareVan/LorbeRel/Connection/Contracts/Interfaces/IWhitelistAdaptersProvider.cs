using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Vpn;

namespace BrareVan.LorbeRel.Connection.Contracts.Interfaces;

/// <summary>
/// Names the network adapters the leak guard must let through for a VPN configuration.
/// </summary>
public interface IWhitelistAdaptersProvider
{
    Task<string[]> GetWhitelistedAdapters(IVpnConfig vpnConfig);
}
