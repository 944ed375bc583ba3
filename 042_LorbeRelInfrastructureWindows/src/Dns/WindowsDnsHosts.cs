/*
 * Lists the IPv4 DNS server addresses set on network interfaces that are up, as text, with repeats
 * removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.Windows.Dns;

public class WindowsDnsHosts : IDnsHosts
{
    public async Task<IReadOnlyList<string>> Addresses(bool isOpenVpn = false)
    {
        try
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(c => c.OperationalStatus == OperationalStatus.Up)
                .SelectMany(settings => settings.GetIPProperties().DnsAddresses)
                .Distinct()
                .Where(c => c.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                .Select(address => address.ToString())
                .ToArray();
        }
        catch (Exception)
        {
            // Any failure gives an empty list, so a caller that joins this list with others still
            // gets their addresses.
            return Array.Empty<string>();
        }
    }
}
