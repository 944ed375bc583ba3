using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Meshnet;

/// <summary>
/// Asks the UI to open the meshnet invite dialog.
/// </summary>
public sealed record ShowMeshnetInviteModalMessage : IUiEvent;
