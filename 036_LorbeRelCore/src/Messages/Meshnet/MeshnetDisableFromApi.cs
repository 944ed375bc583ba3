using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Meshnet;

/// <summary>
/// The account API turned Meshnet off for this user.
/// </summary>
public sealed record MeshnetDisableFromApi : IEvent;
