/*
 * Parameterless event record, named for a Meshnet routing peer status change.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.Meshnet;

public record MeshnetRoutingPeerStatusChanged : IBaseEvent;
