using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Meshnet;

/// <summary>
/// Meshnet is to be turned on at the API's request.
/// </summary>
public record MeshnetEnableFromApi : IEvent;
