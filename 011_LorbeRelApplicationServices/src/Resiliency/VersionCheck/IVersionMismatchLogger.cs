/*
 * Declares separate logging calls for app-newer, service-newer, null and unavailable service
 * versions.
 */
namespace LorbeRel.Application.Services.Resiliency.VersionCheck;

public interface IVersionMismatchLogger
{
    void LogAppNewer();
    void LogServiceNewer();
    void LogServiceVersionNull();
    void LogServiceVersionUnavailable();
}
