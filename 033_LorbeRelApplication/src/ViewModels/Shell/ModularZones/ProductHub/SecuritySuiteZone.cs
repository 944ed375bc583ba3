/*
 * Collects security suite entries into a list ordered by Weight and exposes it read-only. Each
 * added view is wrapped in a content view model and inserted on the dispatcher.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Collections;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.ProductHub;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.ProductHub;

internal class SecuritySuiteZone : ISecuritySuiteZone, ISecuritySuiteZoneItems
{
    private readonly IDispatcher _dispatcher;
    private readonly SortedObservableCollection<SecuritySuiteContentViewModel> _items;

    public SecuritySuiteZone(IDispatcher dispatcher)
    {
        _dispatcher = dispatcher;
        _items = new(new SecuritySuiteContentComparer());
        // The read-only observable wrapper sits over the same collection, so change notifications
        // for later inserts reach bindings.
        Items = _items.AsReadOnly();
    }

    public string Key => "SecuritySuite";
    [SuppressMessage("Usage", "CA1002:Do not expose generic lists", Justification = "Single populated inside assemblies")]
    public ReadOnlyObservableCollection<SecuritySuiteContentViewModel> Items { get; }

    public void AddView(ViewDecorator<SecuritySuiteZoneProperties> view)
    {
        // BeginInvoke queues the insert without waiting, so the entry may not be in Items yet when
        // AddView returns. The collection is changed only on the dispatcher.
        _dispatcher.BeginInvoke(() => _items.Add(new SecuritySuiteContentViewModel(view, _dispatcher)));
    }

    public void RemoveView(FrameworkElement view)
    {
        return;
    }
}
