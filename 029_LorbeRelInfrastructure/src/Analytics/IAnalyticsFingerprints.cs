namespace LorbeRel.Infrastructure.Analytics;

/// <summary>
/// Implementations of DeviceFingerprint scopes
/// </summary>
public interface IAnalyticsFingerprints
{
    /// <summary>
    /// Toggles the named scope on or off.
    /// </summary>
    void SetScope(string name, bool isActive);
}
