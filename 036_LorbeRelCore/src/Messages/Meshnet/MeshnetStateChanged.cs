using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Core.Messages.Meshnet;

/// <summary>
/// Meshnet moved to a new state; IsMeshnetBeingRefreshed is set while a refresh, not a user
/// action, caused the change.
/// </summary>
public sealed record MeshnetStateChanged(MeshnetState State, bool IsMeshnetBeingRefreshed = false) : IEvent;
