/*
 * Presents one onboarding view decorator as an IOnboardingStep. Title, description, position and
 * analytics name are read straight from the decorator, and navigator setup is passed to it. When
 * the view's DataContext is a Caliburn.Micro screen, this view model's activation and deactivation
 * are forwarded to it.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.Onboarding;

public sealed class OnboardingZoneContentViewModel : BaseZoneContentViewModel<OnboardingZoneProperties>, IOnboardingStep
{
    public string Title => _view.Title;
    public string Description => _view.Description;
    /// <summary>
    /// Read on every access, and OnboardingStepsComparer orders the zone's steps by this value.
    /// </summary>
    public int Position => _view.Position;
    public string AnalyticsScreenName => _view.AnalyticsScreenName;

    private readonly OnboardingZoneViewDecorator _view;

    public OnboardingZoneContentViewModel(OnboardingZoneViewDecorator view, IDispatcher dispatcher) : base(view, dispatcher)
    {
        _view = view;
    }

    public void OnNavigationInitialized(IOnboardingNavigator navigator)
    {
        _view.OnNavigationInitialized(navigator);
    }

    protected override async Task OnActivateAsync(CancellationToken ct)
    {
        await base.OnActivateAsync(ct);

        // Activates the inner view model only after the base activation, and skips it when it is
        // already active, which avoids activating it twice.
        if (_view.DataContext is IActivate activatable && !activatable.IsActive)
        {
            await activatable.ActivateAsync(ct);
        }
    }

    /// <summary>
    /// Deactivates the inner view model before the base, the reverse of the activation order. The
    /// close flag is passed through unchanged.
    /// </summary>
    protected override async Task OnDeactivateAsync(bool close, CancellationToken ct)
    {
        if (_view.DataContext is IDeactivate deactivatable)
        {
            await deactivatable.DeactivateAsync(close, ct);
        }

        await base.OnDeactivateAsync(close, ct);
    }
}
