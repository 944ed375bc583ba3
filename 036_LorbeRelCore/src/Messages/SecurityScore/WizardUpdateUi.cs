using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.SecurityScore;

/// <summary>
/// Asks the security score wizard to refresh its current page.
/// </summary>
public sealed record WizardUpdateUi : IUiEvent;
