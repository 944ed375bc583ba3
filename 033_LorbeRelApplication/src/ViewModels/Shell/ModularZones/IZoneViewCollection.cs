/*
 * Exposes a zone's items as a read-only observable collection that callers cannot modify through
 * it.
 */
using System.Collections.ObjectModel;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones;

public interface IZoneViewCollection<T>
{
    ReadOnlyObservableCollection<T> Items { get; }
}
