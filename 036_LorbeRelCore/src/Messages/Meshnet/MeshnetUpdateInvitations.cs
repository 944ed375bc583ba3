using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Meshnet;

/// <summary>
/// The invitation lists were loaded again; lists showing them refresh.
/// </summary>
public record MeshnetUpdateInvitations : IEvent, IUiEvent;
