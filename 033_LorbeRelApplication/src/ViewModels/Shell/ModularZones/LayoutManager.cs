/*
 * Holds the zones supplied to it and exposes them unchanged as the shell's layout.
 */
using System.Collections.Generic;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones;

public class LayoutManager(IEnumerable<IZone> zones) : ILayoutManager
{
    public IEnumerable<IZone> Zones { get; } = zones;
}
