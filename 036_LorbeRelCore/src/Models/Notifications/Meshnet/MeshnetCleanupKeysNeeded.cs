using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Meshnet
{
    /// <summary>
    /// The stored meshnet keys must be removed (meshnet turned off, or the sign-in is no longer valid).
    /// </summary>
    public record MeshnetCleanupKeysNeeded : IEvent;
}
