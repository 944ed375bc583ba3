/*
 * Uptime figures in whole minutes; the OS figure is computed from a tick count that the caller
 * passes in.
 */
namespace ThreatProtectionService.Core.Interfaces;

public interface IHealthStatisticsProvider
{
    int ProcessUptimeInMinutes();

    int OsUptimeInMinutes(int environmentTickCount);
}
