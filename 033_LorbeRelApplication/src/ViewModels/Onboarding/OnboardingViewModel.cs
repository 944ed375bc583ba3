/*
 * Outer conductor that hosts MainViewModel as its single active item, copies the main model's step
 * label into StepName, and reports and performs closing. It listens to the main model's property
 * changes through a weak event subscription and reacts only when StepAccessibilityLabel is raised.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces.Analytics;
using System.Windows;

namespace LorbeRel.Application.ViewModels.Onboarding;

public class OnboardingViewModel : Conductor<Conductor<BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding.IOnboardingStep>.Collection.OneActive>
{
    private readonly MainViewModel _main;
    private readonly IBridaLiaAnalytics _analytics;
    private string _stepName = string.Empty;

    public OnboardingViewModel(
        MainViewModel main,
        IBridaLiaAnalytics analytics)
    {
        _main = main;
        _analytics = analytics;

        // The weak handler means this subscription does not keep this instance alive through the
        // main model.
        WeakEventManager<MainViewModel, PropertyChangedEventArgs>.AddHandler(_main, nameof(PropertyChanged), MainOnPropertyChanged);
    }

    public string StepName
    {
        get => _stepName;
        private set
        {
            if (!string.Equals(_stepName, value, System.StringComparison.Ordinal))
            {
                _stepName = value;
                NotifyOfPropertyChange(nameof(StepName));
            }
        }
    }

    protected override async Task OnInitializeAsync(System.Threading.CancellationToken ct)
    {
        await base.OnInitializeAsync(ct);
        await ActivateItemAsync(_main, ct);
    }

    public Task OnCloseClicked()
    {
        // The click is logged under the screen name of the step currently shown.
        _analytics.ButtonClicked(_main.ActiveItem.AnalyticsScreenName, "close");
        return TryCloseAsync();
    }

    private void MainOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Other property changes of the main model are ignored.
        if (sender is MainViewModel main && e.PropertyName == nameof(MainViewModel.StepAccessibilityLabel))
        {
            StepName = main.StepAccessibilityLabel;
        }
    }
}
