/*
 * Declares an empty internal record struct named GetAppLogs.
 */
namespace ThreatProtectionService.Infrastructure.CrashReporting
{
    internal record struct GetAppLogs;
}
