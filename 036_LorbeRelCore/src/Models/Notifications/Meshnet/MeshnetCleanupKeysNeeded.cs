using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Meshnet;

/// <summary>
/// The stored meshnet keys must be removed.
/// </summary>
public sealed record MeshnetCleanupKeysNeeded : IEvent;
