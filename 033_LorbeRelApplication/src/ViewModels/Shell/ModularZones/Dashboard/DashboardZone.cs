/*
 * Holds the dashboard's content view models behind a read-only collection. Each added view
 * decorator is wrapped in a content view model that shares the zone's dispatcher. Removal matches
 * by view, and Dispose disposes every wrapper still held.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dashboard;
using LorbeRel.Shared;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.Dashboard;

internal class DashboardZone : IDashboardZone, IZoneViewCollection<DashboardZoneContentViewModel>, IDisposable
{
    private readonly ObservableCollection<DashboardZoneContentViewModel> _items = new();
    private readonly IDispatcher _dispatcher;

    /// <inheritdoc />
    public string Key => "Dashboard";

    public ReadOnlyObservableCollection<DashboardZoneContentViewModel> Items { get; }

    public DashboardZone(IDispatcher dispatcher)
    {
        _dispatcher = dispatcher;
        // The read-only wrapper reflects later changes to _items but cannot be modified through
        // Items.
        Items = new ReadOnlyObservableCollection<DashboardZoneContentViewModel>(_items);
    }

    public void AddView(DashboardZoneViewDecorator view)
    {
        _items.Add(new DashboardZoneContentViewModel(view, _dispatcher));
    }

    public void RemoveView(FrameworkElement view)
    {
        // The == comparison against a FrameworkElement is reference equality, so only the exact
        // view instance that was added will match.
        _items.RemoveFirst(content => content.View == view);
    }

    public void Dispose()
    {
        foreach (var item in _items)
        {
            item.Dispose();
        }
    }
}
