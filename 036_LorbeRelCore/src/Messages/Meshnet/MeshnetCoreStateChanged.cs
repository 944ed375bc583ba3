/*
 * Immutable event struct carrying a Meshnet state, which is set only in the constructor.
 */
using BrareVan.Communication.InProcess;
using Liberation.Vpn.Meshnet.Enums;

namespace LorbeRel.Core.Messages.Meshnet;

public struct MeshnetCoreStateChanged : IBaseEvent
{
    public MeshnetCoreStateChanged(MeshnetState state)
    {
        State = state;
    }

    public MeshnetState State { get; }
}
