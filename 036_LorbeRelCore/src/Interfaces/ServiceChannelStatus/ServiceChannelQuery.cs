/*
 * Defines field-less query types about the service channel: readiness, restart need, and logs.
 */
namespace LorbeRel.Core.Interfaces.ServiceChannelStatus;

public static class ServiceChannelQuery
{
    public readonly record struct IsReady;

    public readonly record struct IsRestartNeeded;

    public readonly record struct GetServiceLogs;
}
