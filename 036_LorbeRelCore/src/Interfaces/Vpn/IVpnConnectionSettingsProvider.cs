/*
 * Declares async creation of connection settings for a server description, with an optional
 * protocol that defaults to null.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Interfaces.Vpn
{
    public interface IVpnConnectionSettingsProvider
    {
        Task<VpnConnectionSettings> CreateVpnConnectionSettings(ServerDescription serverDescription, VpnProtocol? vpnProtocol = null);
    }
}
