/*
 * Immutable event that carries the selected meshnet device array and implements IBaseEvent; the
 * array is kept exactly as passed in.
 */
using MediatR;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.ViewModels.Meshnet.Models;

namespace LorbeRel.Application.ViewModels.DashboardOld.Messages;

public class FavoriteDevicesSaved : IBaseEvent
{
    public MeshnetDeviceModel[] SelectedDevices { get; }

    public FavoriteDevicesSaved(MeshnetDeviceModel[] selectedDevices)
    {
        SelectedDevices = selectedDevices;
    }
}
