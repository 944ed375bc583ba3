/*
 * Event carrying an array of Meshnet peers; every constructor leads to the array one, which
 * rejects null.
 */
using System;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Core.Messages.Meshnet;

public class MeshnetPeersUpdated : IBaseEvent
{
    public MeshnetDevice[] Peers { get; }

    public MeshnetPeersUpdated()
        : this(Array.Empty<MeshnetDevice>())
    { }

    /// <summary>
    /// A null peer still yields a one-element array holding null.
    /// </summary>
    public MeshnetPeersUpdated(MeshnetDevice peer)
        : this(new[] { peer })
    { }

    public MeshnetPeersUpdated(MeshnetDevice[] peers)
    {
        Peers = peers
                ?? throw new ArgumentNullException(nameof(peers));
    }
}
