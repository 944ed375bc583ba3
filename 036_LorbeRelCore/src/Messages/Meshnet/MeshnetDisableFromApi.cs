using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Meshnet;

/// <summary>
/// Meshnet is to be turned off because the API no longer has this device (deleted, or the user turned it off).
/// </summary>
public record MeshnetDisableFromApi : IEvent;
