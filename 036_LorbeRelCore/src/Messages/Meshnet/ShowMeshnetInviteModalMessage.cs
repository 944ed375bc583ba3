using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Meshnet;

/// <summary>
/// Show the meshnet invitation modal.
/// </summary>
public record ShowMeshnetInviteModalMessage : IEvent, IUiEvent;
