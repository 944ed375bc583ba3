/*
 * UI notification stating whether MFA is enabled, with the value fixed once through the primary
 * constructor.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.SecurityScore
{
    /// <summary>Represent MFAFeatureStateChanged feature changed</summary>
    public struct MFAFeatureStateChanged(bool isEnabled) : IUiEvent, INotification
    {
        public bool IsEnabled { get; } = isEnabled;
    }
}
