using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Map;

/// <summary>
/// Asks the main window to show the map tab.
/// </summary>
public sealed record MapRequestMessage : IUiEvent;
