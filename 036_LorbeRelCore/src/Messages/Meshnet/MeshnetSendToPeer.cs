/*
 * Event carrying a file's full path and the MagicDNS name of the peer it goes to.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.Meshnet;

public sealed class MeshnetSendToPeer(string fullPath, string magicDNS) : IBaseEvent, IMeshnetSend
{
    public string FullPath { get; } = fullPath;
    public string MagicDNS { get; } = magicDNS;
}
