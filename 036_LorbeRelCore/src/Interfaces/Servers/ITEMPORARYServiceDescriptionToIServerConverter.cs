/*
 * Declares one conversion that turns a ServerDescription, together with an IVpnConnectionService,
 * into an IServer.
 */
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Interfaces.Servers
{
    public interface ITEMPORARYServiceDescriptionToIServerConverter
    {
        IServer ITEMPORARYServiceDescriptionToIServerConverter(ServerDescription description,
            IVpnConnectionService vpnConnectionService);
    }
}
