/*
 * Contract for a crash reporter: ordinary exceptions are sent with extra info, and fatal ones also
 * carry a deadline for finishing.
 */
namespace ThreatProtectionService.Core.Interfaces.CrashReporting
{
    /// <summary>
    /// One crash reporting backend.
    /// </summary>
    public interface ICrashReportingClient
    {
        Task SendException(Exception exception, Dictionary<string, object> additionalInfo);

        Task SendFatalException(Exception exception, Dictionary<string, object> additionalInfo, DateTimeOffset deadline);
    }
}
