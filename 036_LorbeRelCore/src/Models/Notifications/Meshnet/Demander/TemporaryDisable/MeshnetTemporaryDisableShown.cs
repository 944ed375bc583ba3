using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Meshnet.Demander.TemporaryDisable;

/// <summary>
/// A marker event with no data about the dialog that offers to turn Meshnet off for a while.
/// </summary>
public sealed class MeshnetTemporaryDisableShown : IEvent
{
}
