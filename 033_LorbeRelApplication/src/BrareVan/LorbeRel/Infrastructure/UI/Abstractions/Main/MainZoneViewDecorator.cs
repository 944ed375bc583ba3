/*
 * Decorates a main-screen view with bindable tab state and routes the main zone's lifecycle calls.
 * Every state setter raises PropertyChanged even when the value is unchanged, unlike the base
 * Content setter. Activation with arguments reaches the data context only when it implements
 * IActivateWithArgsAware. Zone activate and deactivate reuse the base lifecycle calls. Each of
 * these is virtual, so a subclass can replace it.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;
using Melranex.UI.Controls.Controls.Icons;
using State = Melranex.UI.Controls.Controls.State;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Main;

/// <summary>
/// A module's main screen tab: its icon, state and tooltip, and where navigation reaches it.
/// </summary>
public class MainZoneViewDecorator(FrameworkElement content, MainZoneViewProperties properties, NavigationOptions navigationOptions)
    : ViewDecorator<MainZoneViewProperties>(content, properties)
{
    /// <summary>
    /// Tabs start available; icon type and state start at their default values and the tooltip
    /// starts empty.
    /// </summary>
    private bool _available = true;
    private IconTypes _iconType;
    private State _state;
    private string _toolTipText = string.Empty;

    public NavigationOptions NavigationOptions { get; } = navigationOptions;

    public bool Available
    {
        get => _available;
        set
        {
            _available = value;
            OnPropertyChanged();
        }
    }

    public IconTypes IconType
    {
        get => _iconType;
        set
        {
            _iconType = value;
            OnPropertyChanged();
        }
    }

    public State State
    {
        get => _state;
        set
        {
            _state = value;
            OnPropertyChanged();
        }
    }

    public string ToolTipText
    {
        get => _toolTipText;
        set
        {
            _toolTipText = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Does nothing by default, so a tab icon click has no effect unless a subclass overrides it.
    /// </summary>
    public virtual Task OnMainZoneTabIconClick(CancellationToken ct) => Task.CompletedTask;

    /// <summary>
    /// A null request is passed on unchanged, so the data context must handle the no-request case.
    /// </summary>
    public virtual Task OnActivateWith(NavigationRequest? navigationRequest, CancellationToken ct)
        => DataContext is IActivateWithArgsAware aware ? aware.OnActivateWith(navigationRequest, ct) : Task.CompletedTask;

    /// <summary>
    /// Delegates to the base OnActivate, so a data context implementing IActivateAware handles zone
    /// activation.
    /// </summary>
    public virtual Task OnZoneActivate(CancellationToken ct) => OnActivate(ct);

    public virtual Task OnZoneDeactivate(CancellationToken ct) => OnDeactivate(ct);
}
