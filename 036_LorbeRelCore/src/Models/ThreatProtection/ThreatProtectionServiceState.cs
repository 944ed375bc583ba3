namespace LorbeRel.Core.Models.ThreatProtection;

/// <summary>
/// The Threat Protection service's state as the app tracks it.
/// </summary>
public enum ThreatProtectionServiceState
{
    Disabled,
    Enabling,
    Enabled,
    Disabling,
    Starting,
    Running,
    Stopped,
}
