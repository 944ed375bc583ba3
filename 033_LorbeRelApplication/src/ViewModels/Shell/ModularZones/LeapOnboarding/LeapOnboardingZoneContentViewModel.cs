/*
 * Adapts an onboarding view decorator into an onboarding step that the shell can order, activate
 * and navigate. Step metadata and the availability and exit hooks are read straight from the
 * decorator. While the step is active, the decorator's property changes and next-step requests are
 * relayed as this object's own events. Activation also activates the view's DataContext view model
 * when it supports activation and is inactive. Deactivation deactivates that view model before the
 * base screen.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.LeapOnboarding;

public sealed class LeapOnboardingZoneContentViewModel
    : BaseZoneContentViewModel<LeapOnboardingZoneProperties>, ILeapOnboardingStep
{
    private readonly LeapOnboardingZoneViewDecorator _view;

    public LeapOnboardingZoneContentViewModel(
        LeapOnboardingZoneViewDecorator view,
        IDispatcher dispatcher) : base(view, dispatcher)
    {
        _view = view;
    }

    public bool IsProgressible => _view.IsProgressible;

    public LeapOnboardingGenericComponentsVisibility VisibleGenericItems => _view.VisibleGenericItems;

    /// <summary>
    /// Position is the sort key OnboardingStepsComparer uses in the zone's step collection.
    /// </summary>
    public int Position => _view.Position;

    public string AnalyticsScreenName => _view.AnalyticsScreenName;

    public string BackgroundLightImageSource => _view.BackgroundLightImageSource;

    public string BackgroundDarkImageSource => _view.BackgroundDarkImageSource;

    public Task<bool> EvaluateIsAvailable()
        => _view.EvaluateIsAvailable();

    public Task<bool> BeforeExit(CancellationToken ct)
        => _view.BeforeExit(ct);

    public Task AfterAllStepsCompleted(CancellationToken ct)
        => _view.AfterAllStepsCompleted(ct);

    public event EventHandler? NavigateNextRequested;

    protected override async Task OnActivateAsync(CancellationToken ct)
    {
        // These subscriptions are removed in OnDeactivateAsync, so the relays fire only while the
        // step is active.
        _view.PropertyChanged += OnViewPropertyChanged;
        // Requests are relayed through a handler, so handlers subscribed to NavigateNextRequested
        // later are forwarded as well.
        _view.NavigateNextRequested += OnViewNavigateNextRequested;
        await base.OnActivateAsync(ct);

        // The DataContext view model is activated after the decorator, and only when it is not
        // already active.
        if (_view.DataContext is IActivate activatableViewModel && !activatableViewModel.IsActive)
        {
            await activatableViewModel.ActivateAsync(ct);
        }
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken ct)
    {
        // Deactivation runs in reverse order: the DataContext view model first, then the
        // decorator, and only then are the relays detached.
        if (_view.DataContext is IDeactivate deactivatableViewModel)
        {
            await deactivatableViewModel.DeactivateAsync(close, ct);
        }

        await base.OnDeactivateAsync(close, ct);
        _view.PropertyChanged -= OnViewPropertyChanged;
        _view.NavigateNextRequested -= OnViewNavigateNextRequested;
    }

    private void OnViewPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // The decorator's property name is forwarded unchanged, so bindings to the same-named
        // properties here refresh.
        NotifyOfPropertyChange(e.PropertyName);
    }

    private void OnViewNavigateNextRequested(object? sender, EventArgs e)
    {
        NavigateNextRequested?.Invoke(this, e);
    }
}
