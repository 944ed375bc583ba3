using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Meshnet.Demander.SpecialityServer;

/// <summary>
/// A marker event with no data: the Meshnet demand dialog was shown.
/// </summary>
public sealed class MeshnetSpecialityServerShown : IEvent
{
}
