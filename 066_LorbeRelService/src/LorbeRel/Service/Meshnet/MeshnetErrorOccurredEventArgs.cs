using System;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums;

namespace LorbeRel.Service.Meshnet;

/// <summary>
/// A meshnet call failed; the error carries the tunnel library's recent lines.
/// </summary>
public class MeshnetErrorOccurredEventArgs : EventArgs
{
    public MeshnetErrorOccurredEventArgs(MeshnetError managerError)
    {
        ManagerError = managerError;
    }

    public MeshnetError ManagerError { get; }
}
