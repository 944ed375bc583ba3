using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.SecurityScore;

/// <summary>
/// Asks the security score wizard conductor to close the wizard.
/// </summary>
public sealed record CloseWizard : IUiEvent;
