using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.SecurityScore;

/// <summary>
/// Asks the main window to show the security score tab.
/// </summary>
public sealed record DisplaySecurityScoreTabMessage : IUiEvent;
