using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection;

/// <summary>
/// Asks the UI to show the files tab of the Threat Protection settings; has no payload.
/// </summary>
public sealed class DisplayThreatProtectionSettingsFilesTabMessage : IUiEvent, INotification
{
}
