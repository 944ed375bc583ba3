using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;

/// <summary>
/// Sent by the insecure Wi-Fi notification's Enable button.
/// </summary>
public sealed class EnableAutoConnect : IEvent
{
}
