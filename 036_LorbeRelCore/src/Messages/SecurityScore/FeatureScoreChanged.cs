using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.SecurityScore;

/// <summary>A change that has affected a feature's Security Score has been saved to disk</summary>
public sealed class FeatureScoreChanged : IEvent, INotification
{
}
