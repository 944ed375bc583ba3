/*
 * Wraps one old-onboarding view decorator as zone content. It exposes the decorator's ordering
 * Weight and checked state, passes Save through to it, and re-raises the decorator state's
 * property changes on itself. It subscribes to those changes during initialization and
 * unsubscribes on disposal.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.OldOnboarding;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using LorbeRel.Core.Interfaces.OldOnboarding;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.OldOnboarding;

public sealed class OldOnboardingZoneContentViewModel : BaseZoneContentViewModel<OldOnboardingZoneProperties>, IOldOnboardingFeature
{
    private readonly OldOnboardingZoneViewDecorator _view;

    public OldOnboardingZoneContentViewModel(OldOnboardingZoneViewDecorator view, IDispatcher dispatcher) : base(view, dispatcher)
    {
        _view = view;
    }

    public Task Save() => _view.Save();

    /// <summary>
    /// When the view has no state object, the step reads as checked.
    /// </summary>
    public bool IsChecked => _view.ViewState?.IsChecked ?? true;

    public int Weight => _view.Properties.Weight;

    /// <summary>
    /// Raises the same property name on this view model, so bindings to this object see changes
    /// made inside the view's state.
    /// </summary>
    private void OnStatePropertyChanged(object? _, System.ComponentModel.PropertyChangedEventArgs e)
    {
        NotifyOfPropertyChange(e.PropertyName);
    }

    /// <summary>
    /// Subscribes only after base initialization, through the weak-event manager, so the state
    /// object does not hold this view model alive.
    /// </summary>
    protected override async Task OnInitializeAsync(CancellationToken ct)
    {
        await base.OnInitializeAsync(ct);
        if (_view.ViewState != null)
            System.ComponentModel.PropertyChangedEventManager.AddHandler(_view.ViewState, OnStatePropertyChanged, string.Empty);
    }

    /// <summary>
    /// Removes the handler before base disposal, with the same null guard that was used when
    /// subscribing.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (_view.ViewState != null)
            System.ComponentModel.PropertyChangedEventManager.RemoveHandler(_view.ViewState, OnStatePropertyChanged, string.Empty);
        base.Dispose(disposing);
    }
}
