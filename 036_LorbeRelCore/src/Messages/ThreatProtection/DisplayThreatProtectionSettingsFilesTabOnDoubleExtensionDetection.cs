using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection
{
    /// <summary>
    /// Opens the files tab after a double-extension detection.
    /// </summary>
    public sealed class DisplayThreatProtectionSettingsFilesTabOnDoubleExtensionDetection : IUiEvent, INotification
    {
    }
}
