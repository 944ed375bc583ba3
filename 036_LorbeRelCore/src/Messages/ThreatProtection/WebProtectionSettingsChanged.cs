using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection
{
    /// <summary>
    /// Web Protection categories changed; views reload them.
    /// </summary>
    public sealed class WebProtectionSettingsChanged : IUiEvent, INotification
    {
    }
}
