/*
 * Turns a ServerDescription into an IServer, building an ExitNode or a VpnServer depending on the
 * description's IsExitNode flag, and hands the given connection service to whichever is built.
 */
using System;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Infrastructure.Meshnet;

namespace LorbeRel.Infrastructure.Servers
{
    /// <summary>
    /// Any code that uses this class gets a compiler warning with this message.
    /// </summary>
    [Obsolete("Connection flow refactoring")]
    public class TEMPORARYServiceDescriptionToIServerConverter : ITEMPORARYServiceDescriptionToIServerConverter
    {
        public IServer ITEMPORARYServiceDescriptionToIServerConverter(ServerDescription description,
            IVpnConnectionService vpnConnectionService)
        {
            // Exit nodes receive only the name, IP and domain; other description fields, such as
            // load or credentials, are not passed on.
            if (description.IsExitNode)
            {
                return new ExitNode(description.Name, description.Ip, description.DomainName, vpnConnectionService);
            }

            // Arguments are positional, so their order must follow the VpnServer constructor's
            // parameter order.
            return new VpnServer(description.Id,
                description.Name, description.CountryName,
                description.CountryId,
                description.CountryCode,
                description.CityName,
                description.CityId,
                description.Categories, 
                description.DomainName,
                description.Coordinates,
                description.VpnProtocols,
                vpnConnectionService, 
                description.Version, 
                description.Ip,
                description.Load,
                description.CreatedAt,
                description.HubScore,
                description.VpnCredentials);
        }
    }
}
