/*
 * Immutable in-process event carrying one MeshnetDeviceModel, which is set once through the
 * constructor; because it is a readonly struct, it is copied by value wherever it is passed.
 */
using LorbeRel.Application.ViewModels.Meshnet.Models;
using BrareVan.Communication.InProcess;
using IBaseEvent = LorbeRel.Core.Interfaces.Messaging.IBaseEvent;

namespace LorbeRel.Application.ViewModels.Meshnet.Messages;

public readonly struct ShowMeshnetDeviceDetails : IBaseEvent
{
    public MeshnetDeviceModel Device { get; }

    public ShowMeshnetDeviceDetails(MeshnetDeviceModel device)
    {
        Device = device;
    }
}
