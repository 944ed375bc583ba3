/*
 * Holds the views placed in the dashboard zone keyed "Dashboard". Each added view is wrapped in a
 * content view model that shares the injected dispatcher, and the results are exposed through a
 * read-only observable collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using LorbeRel.Shared;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dashboard;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.Dashboard;

[Obsolete("Exists for transition period, will be removed")]
internal class OldDashboardZone : IOldDashboardZone
{
    public string Key { get; } = "Dashboard";

    public ReadOnlyObservableCollection<OldDashboardZoneContentViewModel> Items { get; }

    private readonly ObservableCollection<OldDashboardZoneContentViewModel> _items = new();
    private readonly IDispatcher _dispatcher;

    public OldDashboardZone(IDispatcher dispatcher)
    {
        _dispatcher = dispatcher;
        // The read-only wrapper tracks _items, so later adds and removes reach the bound UI while
        // only this class can change the list.
        Items = new ReadOnlyObservableCollection<OldDashboardZoneContentViewModel>(_items);
    }

    public void AddView(DashboardZoneViewDecorator view) => _items.Add(new OldDashboardZoneContentViewModel(view, _dispatcher));

    public void RemoveView(FrameworkElement view) => _items.RemoveFirst(content => content.View == view);
}
