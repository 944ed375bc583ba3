/*
 * Decides whether fetched IP info may update the user's location. It returns the info only when it
 * was captured while disconnected from the VPN and is not marked protected; otherwise it returns
 * null and logs the reason at debug level.
 */
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Models.IP;
using LorbeRel.Infrastructure.IP;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Infrastructure.Extensions;

public static class IpInfoExtensions
{
    public static IpInfo? ValidateLocation(this IpLocationInfo? ipLocationInfo, ILogger logger)
    {
        if (ipLocationInfo is null)
        {
            logger.LogDebug("IP location info is null, location is not updated.");
            return null;
        }

        // Unpacks the info and the VPN state it was captured under, then applies the same checks.
        return ValidateLocation(ipLocationInfo.IpInfo, ipLocationInfo.VpnState, logger);
    }

    public static IpInfo? ValidateLocation(this IpInfo? ipInfo, VpnState vpnState, ILogger logger)
    {
        if (ipInfo is null)
        {
            logger.LogDebug("IP info is null, location is not updated.");
            return null;
        }

        // Any state except Disconnected is rejected, because the address seen then belongs to the
        // VPN server rather than the user.
        if (vpnState != VpnState.Disconnected)
        {
            logger.LogDebug("IP info retrieved while connected to VPN server, location is not updated.");
            return null;
        }

        if (ipInfo.Protected)
        {
            logger.LogDebug("IP info is protected, location is not updated.");
            return null;
        }

        return ipInfo;
    }
}
