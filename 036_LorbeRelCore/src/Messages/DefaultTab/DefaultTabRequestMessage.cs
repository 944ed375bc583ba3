using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.DefaultTab;

/// <summary>
/// Asks the shell to return to its default tab.
/// </summary>
public sealed record DefaultTabRequestMessage : IUiEvent;
