using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Meshnet;

/// <summary>
/// Asks the meshnet invitation list to be fetched again.
/// </summary>
public sealed record RefreshMeshnetInvitationList : IEvent;
