/*
 * A placeholder peer model: a new MeshnetDevice wrapped with two false flags.
 */
using LorbeRel.Application.ViewModels.Meshnet.Models;
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Application.ViewModels.DashboardOld.Meshnet;

public class EmptyMeshnetDevice() : MeshnetDeviceModel(new MeshnetDevice(), false, false);
