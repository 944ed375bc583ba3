using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Meshnet;

/// <summary>
/// The account API turned Meshnet on for this user.
/// </summary>
public sealed record MeshnetEnableFromApi : IEvent;
