using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.SecurityScore;

/// <summary>
/// Asks the security score wizard pages to refresh.
/// </summary>
public sealed record WizardUpdateUiMessage : IUiEvent;
