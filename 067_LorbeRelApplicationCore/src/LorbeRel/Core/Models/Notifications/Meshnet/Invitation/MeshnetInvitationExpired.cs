using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Meshnet.Invitation;

/// <summary>
/// In-process event with no payload; its type is the whole signal.
/// </summary>
public sealed class MeshnetInvitationExpired : IEvent
{
}
