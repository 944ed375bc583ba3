/*
 * Contract for setting device-level or per-user analytics fingerprints within a scope.
 */
namespace LorbeRel.Infrastructure.Analytics;

public interface IAnalyticsFingerprintContext
{
    void SetDeviceFingerprint(string scope);

    void SetUserFingerprint(string userEmail, string scope);
}
