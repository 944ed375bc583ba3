namespace ThreatProtectionService.Core.Interfaces;

/// <summary>
/// Tells when every setting the service needs at startup has arrived.
/// </summary>
public interface ISettingsReadiness
{
    bool IsReady { get; }

    Task WhenReady(TimeSpan timeout, CancellationToken cancellationToken = default);
}
