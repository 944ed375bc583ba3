/*
 * Read-only observable collection of tray zone content view models, so bound views see items being
 * added or removed.
 */
using System.Collections.ObjectModel;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.Tray;

public interface ITrayZoneItems
{
    ReadOnlyObservableCollection<TrayZoneContentViewModel> Items { get; }
}
