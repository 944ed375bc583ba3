using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Core.Messages.Meshnet;

/// <summary>
/// Meshnet reached a new state; IsMeshnetBeingRefreshed is set while a refresh, not the user, moves it.
/// </summary>
public record MeshnetStateChanged(MeshnetState State, bool IsMeshnetBeingRefreshed) : IEvent, IUiEvent;
