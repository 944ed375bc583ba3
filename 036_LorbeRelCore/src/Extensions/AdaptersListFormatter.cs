/*
 * Renders network adapters as text, one line each with description, operational status, first
 * gateway and one address. The address is the first IPv4 unicast address, else the first IPv6 one,
 * and is printed only when it passes the private or link-local check.
 */
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;

namespace LorbeRel.Core.Extensions;

public static class AdaptersListFormatter
{
    public static string FormatAdaptersList(this NetworkInterface[] networkInterfaces)
    {
        // A null array returns an empty string; an empty array does too, because the loop never
        // runs.
        if (networkInterfaces == null)
        {
            return string.Empty;
        }

        var stringBuilder = new StringBuilder();

        foreach (var adapter in networkInterfaces)
        {
            var ipStatistics = adapter.GetIPProperties();
            var gateway = ipStatistics.GatewayAddresses.FirstOrDefault();
            var firstIpAddress = GetFirstIpAddress(ipStatistics);
            var privateIp = FormatIpAddressName(firstIpAddress);

            stringBuilder.AppendLine($"Description: {adapter.Description}, Status: {adapter.OperationalStatus.ToString()}, Gateway: {gateway?.Address}, IPAddress: {privateIp};");
        }

        return stringBuilder.ToString();
    }

    private static string FormatIpAddressName(IPAddress ipAddress)
    {
        // No address gives "IpAddress is null"; an address failing both checks is replaced by "Not
        // a private IP"; otherwise the address text is shown.
        return ipAddress is null
            ? "IpAddress is null"
            : !ipAddress.IsPrivateIp() && !ipAddress.IsLinkLocalIp() ? "Not a private IP" : ipAddress.ToString();
    }

    private static IPAddress GetFirstIpAddress(IPInterfaceProperties ipStatistics)
    {
        var firstIpv4 = ipStatistics.UnicastAddresses
            .FirstOrDefault(x => x.Address.AddressFamily == AddressFamily.InterNetwork);
        if (firstIpv4 is not null)
        {
            return firstIpv4.Address;
        }

        // Reached only when there is no IPv4 unicast address; returns null if there is no IPv6 one
        // either.
        var firstIpv6 = ipStatistics.UnicastAddresses
            .FirstOrDefault(x => x.Address.AddressFamily == AddressFamily.InterNetworkV6);
        return firstIpv6?.Address;
    }
}
