/*
 * Hosts onboarding by conducting one item, the MainViewModel, which in turn conducts onboarding
 * steps with one active at a time. Initialization activates main after the base setup. A weak
 * property-changed subscription copies main's StepAccessibilityLabel into StepName for binding.
 * The close button reports the click against the active step's analytics screen name and then
 * closes this host.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces.Analytics;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding;

namespace LorbeRel.Application.ViewModels.Onboarding;

public class HostViewModel : Conductor<Conductor<IOnboardingStep>.Collection.OneActive>
{
    private readonly MainViewModel _main;
    private readonly IBridaLiaAnalytics _analytics;
    private string _accessibilityLabelText = string.Empty;

    public HostViewModel(MainViewModel main, IBridaLiaAnalytics analytics)
    {
        _main = main;
        _analytics = analytics;
        // The weak subscription lets main raise events without holding a strong reference that
        // would keep this host alive.
        System.Windows.WeakEventManager<MainViewModel, System.ComponentModel.PropertyChangedEventArgs>.AddHandler(
            _main, nameof(MainViewModel.PropertyChanged), MainOnPropertyChanged);
    }

    public string StepName
    {
        get => _accessibilityLabelText;
        private set
        {
            // Ordinal comparison skips the notification when the label has not changed;
            // string.Equals also treats two nulls as equal.
            if (string.Equals(_accessibilityLabelText, value, System.StringComparison.Ordinal))
            {
                return;
            }

            _accessibilityLabelText = value;
            NotifyOfPropertyChange();
        }
    }

    protected override async Task OnInitializeAsync(CancellationToken ct)
    {
        await base.OnInitializeAsync(ct);

        await ActivateItemAsync(_main, ct);
    }

    public Task OnCloseClicked()
    {
        // The close is reported against the current step's screen name, when main has an
        // active step.
        var activeStep = _main.ActiveItem;
        if (activeStep != null)
        {
            _analytics.ButtonClicked(activeStep.AnalyticsScreenName, "close");
        }

        return TryCloseAsync();
    }

    private void MainOnPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // The pattern reads the label from the sender itself, so events from any other sender type
        // or for any other property name are ignored.
        if (sender is MainViewModel { StepAccessibilityLabel: var accessibilityLabel } &&
            e.PropertyName == nameof(MainViewModel.StepAccessibilityLabel))
        {
            StepName = accessibilityLabel;
        }
    }
}
