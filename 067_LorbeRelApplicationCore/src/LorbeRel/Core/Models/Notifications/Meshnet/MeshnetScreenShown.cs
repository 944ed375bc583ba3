using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Meshnet;

/// <summary>
/// In-process event with no payload; its type is the whole signal.
/// </summary>
public sealed class MeshnetScreenShown : IEvent
{
}
