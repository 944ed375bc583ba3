using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Application;

/// <summary>
/// Published when the set of features offered to the user changes; has no payload.
/// </summary>
public sealed class FeatureAvailabilityChanged : IUiEvent, INotification
{
}
