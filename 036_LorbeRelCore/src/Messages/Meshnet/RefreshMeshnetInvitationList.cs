using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Meshnet;

/// <summary>
/// The sent and received meshnet invitation lists should be loaded again.
/// </summary>
public record RefreshMeshnetInvitationList : IEvent;
