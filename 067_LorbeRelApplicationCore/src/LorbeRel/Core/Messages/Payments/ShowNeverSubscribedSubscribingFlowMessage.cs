using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Payments;

/// <summary>
/// UI message with no payload; its type is the whole signal.
/// </summary>
public sealed class ShowNeverSubscribedSubscribingFlowMessage : IUiEvent
{
}
