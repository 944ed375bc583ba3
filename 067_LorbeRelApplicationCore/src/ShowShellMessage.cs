using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.Core;

/// <summary>
/// In-process event with no payload; its type is the whole signal.
/// </summary>
public sealed class ShowShellMessage : IEvent
{
}
