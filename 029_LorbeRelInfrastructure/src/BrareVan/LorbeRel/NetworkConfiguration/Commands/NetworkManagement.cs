/*
 * Removes every IPv4 DNS server from the interface with the given index through netsh, run on the
 * thread pool so the caller isn't blocked.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.NetworkConfiguration.Results;

namespace BrareVan.LorbeRel.NetworkConfiguration.Commands
{
    public class NetworkManagement : INetworkManagement
    {
        public Task<ErrorMessage> ClearDns(uint deviceIndex)
        {
            return Task.Run(() => Netsh.Run($"interface ipv4 delete dnsservers name={deviceIndex} address=all validate=no"));
        }
    }
}
