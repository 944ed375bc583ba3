/*
 * Turns off duplicate address detection on an IPv4 interface through netsh, only in the active,
 * non-persistent store.
 */
using BrareVan.LorbeRel.NetworkConfiguration.Results;

namespace BrareVan.LorbeRel.NetworkConfiguration.InterfaceManagement
{
    public class InterfaceManager : IInterfaceManager
    {
        public ErrorMessage DisableDuplicateAddressDetection(uint interfaceIndex)
        {
            return Netsh.Run($"interface ipv4 set interface interface={interfaceIndex} dadtransmits=0 store=active");
        }
    }
}
