namespace ThreatProtectionService.Core.Enums;

/// <summary>
/// How asking the app for an access token ended.
/// </summary>
public enum AppTokenQueryOutcome
{
    Delivered,
    EmptyToken,
    Declined,
    NoHandler,
    Unavailable,
    TimedOut,
    PipeFailed,
    Unexpected
}
