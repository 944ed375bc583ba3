using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Application;

/// <summary>
/// Asks the shell to show the app-deprecated screen.
/// </summary>
public sealed record ShowDeprecatedScreenMessage : IUiEvent;
