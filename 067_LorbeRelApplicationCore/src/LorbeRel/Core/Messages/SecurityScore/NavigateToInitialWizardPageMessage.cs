using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.SecurityScore;

/// <summary>
/// UI message with no payload; its type is the whole signal.
/// </summary>
public sealed class NavigateToInitialWizardPageMessage : IUiEvent
{
}
