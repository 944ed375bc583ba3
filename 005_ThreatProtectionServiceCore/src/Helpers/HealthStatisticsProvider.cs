/*
 * Reports process and OS uptime as whole minutes, truncated. Either method returns -1 if anything
 * inside it throws.
 */
using System.Diagnostics;
using ThreatProtectionService.Core.Interfaces;

namespace ThreatProtectionService.Core.Helpers;

public class HealthStatisticsProvider : IHealthStatisticsProvider
{
    public int ProcessUptimeInMinutes()
    {
        try
        {
            var timeSpan = DateTime.Now - Process.GetCurrentProcess().StartTime;
            return (int)timeSpan.TotalMinutes;
        }
        catch (Exception)
        {
            return -1;
        }
    }

    public int OsUptimeInMinutes(int environmentTickCount)
    {
        try
        {
            var timeSpan = TimeSpan.FromMilliseconds(ConvertEnvTickCountToUint(environmentTickCount));
            return (int)timeSpan.TotalMinutes;
        }
        catch (Exception)
        {
            return -1;
        }
    }

    /// <summary>
    /// Non-negative tick counts pass through unchanged. Negative ones, which is how the signed tick
    /// count appears after wrapping, are moved into the upper unsigned range. For example, -1000
    /// becomes 4294967294 - 1000 = 4294966294 ms, which is 71582 minutes.
    /// </summary>
    private static uint ConvertEnvTickCountToUint(int tickCountInt)
    {
        if (tickCountInt >= 0)
        {
            return (uint)tickCountInt;
        }
        return (uint)(uint.MaxValue - 1L + tickCountInt);
    }
}
