using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.PreferredLocation;

/// <summary>
/// The preferred location choice changed; readers fetch it again.
/// </summary>
public sealed record PreferredLocationQueryChanged : IUiEvent;
