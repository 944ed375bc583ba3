using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.SecurityScore;

/// <summary>
/// Asks the shell to open the multi-factor authentication page of the security wizard.
/// </summary>
public sealed record NavigateToWizardMFAPageMessage : IUiEvent;
