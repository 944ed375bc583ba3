using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Map;

/// <summary>
/// Asks the main window to make the map its current tab.
/// </summary>
public sealed record SetDefaultMapTabRequestMessage : IUiEvent;
