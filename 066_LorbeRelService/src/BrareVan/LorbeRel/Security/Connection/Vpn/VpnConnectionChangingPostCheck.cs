namespace BrareVan.LorbeRel.Security.Connection.Vpn;

/// <summary>
/// The service's container registers it; nothing in the parts calls it, so it holds no members.
/// </summary>
public class VpnConnectionChangingPostCheck
{
}
