/*
 * Value-type event carrying the IP address of a routing peer to remove.
 */
using System.Net;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.Meshnet;

public record struct MeshnetRemoveRoutingPeerEvent(IPAddress IPAddress) : IBaseEvent;
