namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Notifications;

/// <summary>
/// Command to the app to switch the connection protocol to UDP.
/// </summary>
public sealed class ChangeProtocolToUdp
{
}
