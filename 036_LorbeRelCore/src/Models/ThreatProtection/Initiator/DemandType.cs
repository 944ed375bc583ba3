namespace LorbeRel.Core.Models.ThreatProtection.Initiator;

/// <summary>
/// What a Threat Protection start demander asks of the user before Threat Protection can start,
/// and the user's answers to it.
/// </summary>
public enum DemandType
{
    None,
    OpenVpnTcpToValsaLia,
    OpenVpnUdpToValsaLia,
    OpenVpnTcpToAutomaticValsaLia,
    OpenVpnUdpToAutomaticValsaLia,
    ProtocolNoLongerAvailable,
    FirefoxRestart,
    CloseFirefox,
    OptInRequested,
    Accept,
    Apply,
    Ignore,
    Pause,
}
