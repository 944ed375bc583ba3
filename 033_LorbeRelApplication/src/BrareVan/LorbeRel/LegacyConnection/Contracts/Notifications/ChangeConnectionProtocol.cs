namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Notifications;

/// <summary>
/// Command to the app to switch the connection protocol, named by its enum value name.
/// </summary>
public sealed class ChangeConnectionProtocol
{
    public static ChangeConnectionProtocol Auto => new() { Protocol = "Auto" };

    public string Protocol { get; init; } = string.Empty;
}
