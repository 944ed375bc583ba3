namespace ThreatProtectionService.Core.Interfaces.CrashReporting
{
    /// <summary>
    /// Collects the extra details (uptimes, stack, service and app logs) sent with each crash report.
    /// </summary>
    public interface IAdditionalReportingInfoGatherer
    {
        Task<Dictionary<string, object>> Gather(CancellationToken appLogsCancellation);
    }
}
