/*
 * UI event carrying whether the network trust status is currently in the middle of changing.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.Messages.AutoConnect;

public sealed class NetworkTrustStatusChangedMessage(bool isStatusCurrentlyChanging) : IUiEvent
{
    public bool IsStatusCurrentlyChanging { get; } = isStatusCurrentlyChanging;
}
