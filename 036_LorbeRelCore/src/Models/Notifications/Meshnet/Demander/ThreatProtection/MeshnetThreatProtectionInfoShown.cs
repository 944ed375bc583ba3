using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Meshnet.Demander.ThreatProtection;

/// <summary>
/// A marker event with no data: the Meshnet demand dialog was shown.
/// </summary>
public sealed class MeshnetThreatProtectionInfoShown : IEvent
{
}
