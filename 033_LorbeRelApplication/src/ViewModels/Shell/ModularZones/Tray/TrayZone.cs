/*
 * Collects tray module views for the zone keyed "Tray". AddView wraps each decorator in a
 * TrayZoneContentViewModel that shares the zone's dispatcher. The entries are stored in a
 * collection built with the Weight comparer.
 */
using System.Collections.ObjectModel;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Collections;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Tray;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.Tray;

internal class TrayZone : ITrayZone, ITrayZoneItems
{
    public string Key { get; } = "Tray";

    /// <summary>
    /// Typed as an observable read-only collection, and TrayPopupViewModel takes this same instance
    /// as its TrayZoneItems.
    /// </summary>
    public ReadOnlyObservableCollection<TrayZoneContentViewModel> Items { get; }

    private readonly IDispatcher _dispatcher;

    private readonly SortedObservableCollection<TrayZoneContentViewModel> _items;

    public TrayZone(IDispatcher dispatcher)
    {
        _dispatcher = dispatcher;
        _items = new(new TrayZoneContentComparer());
        Items = _items.AsReadOnly();
    }

    public void AddView(ViewDecorator<TrayZoneProperties> view)
    {
        _items.Add(new TrayZoneContentViewModel(view, _dispatcher));
    }

    public void RemoveView(System.Windows.FrameworkElement view)
    {
    }
}
