using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection;

/// <summary>
/// Asks the main window to show the threat protection tab.
/// </summary>
public sealed record DisplayThreatProtectionTabMessage : IUiEvent;
