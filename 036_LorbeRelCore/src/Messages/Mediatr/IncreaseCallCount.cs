using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Mediatr;

/// <summary>Represents an <see cref="IncreaseCallCount"/> call.</summary>
public sealed class IncreaseCallCount : IEvent, INotification
{
}
