using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection.PageNavigation;

/// <summary>
/// Asks the threat protection screen to show its disclaimer page.
/// </summary>
public sealed record ShowDisclaimerScreenMessage : IUiEvent;
