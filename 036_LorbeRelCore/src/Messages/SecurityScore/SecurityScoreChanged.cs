/*
 * UI notification carrying a new security score; unlike the flag events, the score stays settable
 * after construction.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.SecurityScore
{
    /// <summary>Represent security score changed</summary>
    public struct SecurityScoreChanged(int secureScore) : IUiEvent, INotification
    {
        public int SecurityScore { get; set; } = secureScore;
    }
}
