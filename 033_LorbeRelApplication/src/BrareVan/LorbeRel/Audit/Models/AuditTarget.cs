namespace BrareVan.LorbeRel.Audit.Models;

/// <summary>
/// What an audited session duration measures.
/// </summary>
public enum AuditTarget
{
    Os,
    OsTime,
    Vpn,
    VPN = Vpn,
    Daytime,
    Cybersec,
    Meshnet
}
