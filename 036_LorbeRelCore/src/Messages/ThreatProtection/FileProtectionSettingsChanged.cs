using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection
{
    /// <summary>
    /// File Protection categories changed; views reload them.
    /// </summary>
    public sealed class FileProtectionSettingsChanged : IUiEvent, INotification
    {
    }
}
