/*
 * Holds the tabs of the zone keyed "Main". Each view added is wrapped in a
 * `MainScreenTabDecoratorViewModel` built with the shared dispatcher. The wrapper is then
 * registered with the navigation service under the decorator's `NavigationOptions`, with this zone
 * as owner.
 */
namespace LorbeRel.Application.ViewModels.Shell.ModularZones.Main;

using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Main;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using LorbeRel.Application.Core.ViewModels.Shell;
using LorbeRel.Application.UIServices.Navigation;

internal class MainZone : IMainZone
{
    private readonly INavigationService _navigationService;
    private readonly IDispatcher _dispatcher;

    /// <summary>
    /// The shell matches this key case-insensitively when handling zone activation requests.
    /// </summary>
    public string Key => "Main";
    public IReadOnlyCollection<IMainScreenTab> Tabs { get; }
    private readonly List<IMainScreenTab> _tabs = [];

    public MainZone(INavigationService navigationService, IDispatcher dispatcher)
    {
        _navigationService = navigationService;
        _dispatcher = dispatcher;
        // `Tabs` is a read-only wrapper over `_tabs`, so tabs added later by `AddView` show
        // through it without reassigning the property.
        Tabs = _tabs.AsReadOnly();
    }

    public void AddView(MainZoneViewDecorator view)
    {
        var mainScreenTabDecoratorViewModel = new MainScreenTabDecoratorViewModel(view, _dispatcher);
        _tabs.Add(mainScreenTabDecoratorViewModel);
        _navigationService.RegisterForNavigation(this, mainScreenTabDecoratorViewModel.NavigationOptions);
    }

    public void RemoveView(FrameworkElement view)
    {
    }

    public event PropertyChangedEventHandler? PropertyChanged;
}
