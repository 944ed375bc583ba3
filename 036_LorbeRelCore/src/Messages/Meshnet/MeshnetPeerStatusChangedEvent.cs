/*
 * Value-type event record wrapping a single MeshnetPeerStatusChanged peer state.
 */
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Meshnet;

namespace LorbeRel.Core.Messages.Meshnet;

public record struct MeshnetPeerStatusChangedEvent(MeshnetPeerStatusChanged PeerState) : IBaseEvent;
