/*
 * Adapts one main-zone view decorator into a tab the main screen can show. Its tab properties read
 * straight through to the decorator and to the `Properties` object taken at construction.
 * Lifecycle and navigation calls are passed to the decorator on the dispatcher. Change
 * notifications raised by the decorator are re-raised here under the same property name. The
 * handler is attached in the constructor and detached in `Dispose`.
 */
namespace LorbeRel.Application.ViewModels.Shell.ModularZones.Main;

using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Main;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Application.Core.ViewModels.Shell;
using State = Melranex.UI.Controls.Controls.State;

public class MainScreenTabDecoratorViewModel : BaseZoneContentViewModel<MainZoneViewProperties>,
    IMainScreenTab, INavigateableByUri, IActivateWithArgsAware, IZoneActivateAware, IZoneDeactivateAware
{
    private readonly MainZoneViewDecorator _mainZoneContentView;
    private readonly IDispatcher _dispatcher;
    private readonly MainZoneViewProperties _viewProperties;

    public MainScreenTabDecoratorViewModel(
        MainZoneViewDecorator mainZoneContentView,
        IDispatcher dispatcher)
        : base(mainZoneContentView, dispatcher)
    {
        _mainZoneContentView = mainZoneContentView;
        _dispatcher = dispatcher;
        // `Properties` is read once here, so `Weight`, `AutomationId` and `Docking` follow the
        // object held at construction, not any later `Properties` value of the decorator.
        _viewProperties = mainZoneContentView.Properties;
        NavigationOptions = mainZoneContentView.NavigationOptions;
        // The empty property name subscribes to every property change of the decorator, through
        // the weak WPF event manager. This lets bindings on `IconType`, `State`, `ToolTipText` and
        // `Available` refresh. `Dispose` must remove the same handler.
        PropertyChangedEventManager.AddHandler(_mainZoneContentView, OnPropChanged, string.Empty);
    }

    public bool IsFooter { get => false; }
    public NavigationOptions NavigationOptions { get; }
    public int Weight => _viewProperties.Weight;
    public bool Available => _mainZoneContentView.Available;
    public string AutomationId => _viewProperties.AutomationId;
    public System.Windows.Controls.Dock Docking => _viewProperties.Docking;
    public bool IsButton { get; }

    public Task OnTabInitializingAsync() => Task.CompletedTask;

    public IconTypes IconType => _mainZoneContentView.IconType;
    public State State => _mainZoneContentView.State;
    public string ToolTipText => _mainZoneContentView.ToolTipText;

    /// <summary>
    /// The icon-click handler runs on the dispatcher with `CancellationToken.None`, so callers
    /// cannot cancel it.
    /// </summary>
    public Task OnNavigationRequested()
        => _dispatcher.InvokeAsync(() => _mainZoneContentView.OnMainZoneTabIconClick(CancellationToken.None));

    /// <summary>
    /// The decorator's property name is passed through unchanged, which works because this class
    /// exposes the pass-through members under the same names.
    /// </summary>
    private void OnPropChanged(object? sender, PropertyChangedEventArgs e)
        => NotifyOfPropertyChange(e.PropertyName);

    public Task OnActivateWith(NavigationRequest? navigationRequest, CancellationToken ct)
        => _dispatcher.InvokeAsync(() => _mainZoneContentView.OnActivateWith(navigationRequest, ct));

    public Task OnZoneActivate(CancellationToken ct)
        => _dispatcher.InvokeAsync(() => _mainZoneContentView.OnZoneActivate(ct));

    public Task OnZoneDeactivate(CancellationToken ct)
        => _dispatcher.InvokeAsync(() => _mainZoneContentView.OnZoneDeactivate(ct));

    protected override void Dispose(bool disposing)
    {
        // The handler is detached before base disposal, so no forwarded notification reaches a
        // disposed view model.
        PropertyChangedEventManager.RemoveHandler(_mainZoneContentView, OnPropChanged, string.Empty);
        base.Dispose(disposing);
    }
}
