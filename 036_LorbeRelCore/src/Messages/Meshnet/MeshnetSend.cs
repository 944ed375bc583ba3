/*
 * Event carrying the full path of a file to send over Meshnet.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.Meshnet;

public sealed class MeshnetSend(string fullPath) : IBaseEvent, IMeshnetSend
{
    public string FullPath { get; } = fullPath;
}
