using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Updates;

/// <summary>
/// Tells the UI an app update was found.
/// </summary>
public sealed record UpdateFoundMessageV2 : IUiEvent;
