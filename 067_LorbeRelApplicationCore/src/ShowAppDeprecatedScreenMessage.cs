using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.Core;

/// <summary>
/// UI message with no payload; its type is the whole signal.
/// </summary>
public sealed class ShowAppDeprecatedScreenMessage : IUiEvent
{
}
