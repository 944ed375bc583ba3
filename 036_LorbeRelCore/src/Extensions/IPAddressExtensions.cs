/*
 * Classifies addresses by their leading bytes and parses lists of address strings.
 */
using System.Net;

namespace LorbeRel.Core.Extensions;

public static class IPAddressExtensions
{
    public static bool IsPrivateIp(this IPAddress ipAddress)
    {
        // Only the leading bytes are tested, with no check of address family.
        byte[] ipBytes = ipAddress.GetAddressBytes();

        // 10.x.x.x
        if (ipBytes[0] == 10)
        {
            return true;
        }

        // 192.168.x.x
        if (ipBytes[0] == 192 && ipBytes[1] == 168)
        {
            return true;
        }

        if (ipBytes[0] == 172 && ipBytes[1] >= 16 && ipBytes[1] <= 31)
        {
            return true;
        }

        return false;
    }

    public static bool IsLinkLocalIp(this IPAddress ipAddress)
    {
        byte[] ipBytes = ipAddress.GetAddressBytes();

        // Covers 169.254.x.x, the link-local range.
        return ipBytes[0] == 169 && ipBytes[1] == 254;
    }

    public static IPAddress[] ParseIpAddresses(this string[] ipAddressStrings)
    {
        return ipAddressStrings
            .Select(ParseIpAddressOrDefault)
            .OfType<IPAddress>()
            .ToArray();
    }

    private static IPAddress? ParseIpAddressOrDefault(string ip)
    {
        return IPAddress.TryParse(ip, out var ipAddress) ? ipAddress : null;
    }
}
