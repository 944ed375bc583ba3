using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Servers;

/// <summary>
/// UI message with no payload; its type is the whole signal.
/// </summary>
public sealed class CloseServersPopupMessage : IUiEvent
{
}
