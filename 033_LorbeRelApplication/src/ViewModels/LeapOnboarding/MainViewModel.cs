/*
 * Runs a step-by-step onboarding flow as a Caliburn.Micro conductor that keeps one step active at
 * a time. On activation it sorts the supplied steps by Position, keeps only those whose
 * availability check passes, and activates the first one. Steps advance through the next command,
 * the skip command, or a step's own NavigateNextRequested event. Each advance raises the
 * visibility properties again for the bound view. When the last step allows exit, the flow saves
 * the completed flag, publishes a location-settings message, runs every kept step's completion
 * hook, and then publishes a completion message.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;
using LorbeRel.Application.Commands;
using LorbeRel.Application.ViewModels.Shell.ModularZones.LeapOnboarding;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.PreferredLocation;
using LorbeRel.Core.Models.Notifications.LeapOnboarding;

namespace LorbeRel.Application.ViewModels.LeapOnboarding;

[SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1601:Partial elements should be documented", Justification = "XAML")]
public class MainViewModel : Conductor<ILeapOnboardingStep>.Collection.OneActive
{
    private readonly ILeapOnboardingZoneItems _leapOnboardingZoneItems;
    private readonly IEventFacade _eventFacade;
    private readonly IAppSettingsManager _settingsManager;
    private readonly ILogger<MainViewModel> _logger;
    private readonly IBridaLiaAnalytics _analytics;
    public MainViewModel(
        ILeapOnboardingZoneItems leapOnboardingZoneItems,
        IEventFacade eventFacade,
        IAppSettingsManager settingsManager,
        ICommandFactory commandFactory,
        ILogger<MainViewModel> logger,
        IBridaLiaAnalytics analytics)
    {
        _leapOnboardingZoneItems = leapOnboardingZoneItems;
        _eventFacade = eventFacade;
        _settingsManager = settingsManager;
        _logger = logger;
        _analytics = analytics;
        // Only the command passes true for analytics, so a button press logs a "next" click.
        // Navigation requested by a step passes false and logs nothing.
        ProceedToNextCommand = commandFactory.Create("ProceedToNextCommand", ct => ProceedToNext(true, ct));
        SkipToNextCommand = commandFactory.Create("SkipToNextCommand", SkipToNext);
    }

    public IAsyncRelayCommand ProceedToNextCommand { get; }
    public IAsyncRelayCommand SkipToNextCommand { get; }
    /// <summary>
    /// These flags are read from the active step's VisibleGenericItems. With no active step, for
    /// example when no step was available, all three are false.
    /// </summary>
    public bool IsSkipButtonVisible => ActiveItem?.VisibleGenericItems.HasFlag(
        LeapOnboardingGenericComponentsVisibility.SkipButton) ?? false;
    public bool IsStepProgressBarVisible => ActiveItem?.VisibleGenericItems.HasFlag(
        LeapOnboardingGenericComponentsVisibility.StepProgressBar) ?? false;
    public bool IsNextButtonVisible => ActiveItem?.VisibleGenericItems.HasFlag(
        LeapOnboardingGenericComponentsVisibility.NextButton) ?? false;
    /// <summary>
    /// This is recomputed on every read, but change notification is raised only during activation.
    /// </summary>
    public ILeapOnboardingStep[] ValidItemsForStepProgressBar => Items.Where(x => x.IsProgressible).ToArray();

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        var steps = _leapOnboardingZoneItems.OnboardingSteps
            .OrderBy(s => s.Position)
            .ToArray();

        // Clearing first makes a repeated activation rebuild the list instead of appending
        // duplicates. Availability is awaited one step at a time, so Items keeps the Position
        // order.
        Items.Clear();

        foreach (var item in steps)
        {
            if (await item.EvaluateIsAvailable())
            {
                Items.Add(item);
            }
        }

        // With no available step this returns before base activation, so nothing becomes active
        // and every button stays hidden.
        if (Items.Count == 0)
        {
            _logger.LogWarning("Unable to display any onboarding steps.");
            return;
        }

        _logger.LogInformation("Activating the Onboarding with {stepsCount} steps.", Items.Count);

        await ActivateItemAsync(Items[0], cancellationToken);

        NotifyOfStepPropertiesChanged();
        NotifyOfPropertyChange(() => ValidItemsForStepProgressBar);
        await base.OnActivateAsync(cancellationToken);
    }

    public override async Task ActivateItemAsync(ILeapOnboardingStep item, CancellationToken cancellationToken = default)
    {
        // The subscription is added before activation and moved off the previous step here, since
        // the OneActive conductor deactivates it without the override below, so only the active
        // step can request navigation.
        if (ActiveItem != null)
        {
            ActiveItem.NavigateNextRequested -= ActiveItemOnNavigateNextRequested;
        }

        // Removing the handler before adding it keeps a single subscription when a step that is
        // already subscribed is activated again.
        item.NavigateNextRequested -= ActiveItemOnNavigateNextRequested;
        item.NavigateNextRequested += ActiveItemOnNavigateNextRequested;
        // The weak event manager holds the handler weakly. Remove-then-add again prevents
        // duplicate property-change handlers on a repeated activation.
        WeakEventManager<INotifyPropertyChanged, System.ComponentModel.PropertyChangedEventArgs>.RemoveHandler(item, nameof(INotifyPropertyChanged.PropertyChanged), StepPropertyChanged);
        WeakEventManager<INotifyPropertyChanged, System.ComponentModel.PropertyChangedEventArgs>.AddHandler(item, nameof(INotifyPropertyChanged.PropertyChanged), StepPropertyChanged);
        await base.ActivateItemAsync(item, cancellationToken);
    }

    public override async Task DeactivateItemAsync(ILeapOnboardingStep item, bool close, CancellationToken cancellationToken = default)
    {
        await base.DeactivateItemAsync(item, close, cancellationToken);
        // The step is unsubscribed after the base deactivation has finished.
        item.NavigateNextRequested -= ActiveItemOnNavigateNextRequested;
    }

    private void StepPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        NotifyOfStepPropertiesChanged();
    }

    private void ActiveItemOnNavigateNextRequested(object? sender, System.EventArgs e)
    {
        ProceedToNext(false);
    }

    private async Task ProceedToNext(bool reportAnalytics, CancellationToken cancellationToken = default)
    {
        // The index is taken before the exit check. With three steps and the second active,
        // nextIndex is 2 and the third step is activated. With the third active, nextIndex is 3,
        // which equals Count, so the completion path runs.
        var nextIndex = Items.IndexOf(ActiveItem) + 1;
        // BeforeExit can veto leaving the step. The click is still reported below even when the
        // step vetoes, because reporting comes before the check.
        var canProceed = await ActiveItem!.BeforeExit(cancellationToken);

        if (reportAnalytics)
        {
            _analytics.ButtonClicked(ActiveItem.AnalyticsScreenName, "next", ActiveItem.BuildAnalyticsValue());
        }

        if (!canProceed)
        {
            return;
        }

        if (nextIndex < Items.Count)
        {
            await ActivateItemAsync(Items[nextIndex]);
            NotifyOfStepPropertiesChanged();
            return;
        }

        // Completion runs in this order: save the flag, publish the settings change, run each
        // step's hook in Items order, then announce completion.
        _settingsManager.Save(settings => settings.OnboardingCompleted = true);
        await _eventFacade.PublishAsync(new PreferredLocationSettingsChanged(), cancellationToken);

        foreach (var item in Items)
        {
            await item.AfterAllStepsCompleted(cancellationToken);
        }

        await _eventFacade.PublishAsync(new LeapOnboardingCompleted(), cancellationToken);
    }
    
    private async Task SkipToNext(CancellationToken cancellationToken = default)
    {
        // Skip logs the click with a null value. It does not call BeforeExit unless the active
        // step is the last one.
        _analytics.ButtonClicked(ActiveItem.AnalyticsScreenName, "skip", null);
        var nextIndex = Items.IndexOf(ActiveItem) + 1;
        if (nextIndex >= Items.Count)
        {
            // On the last step, skip goes through ProceedToNext, so that step can still veto exit
            // and the flow completes only if it allows it.
            await ProceedToNext(false, cancellationToken);
            return;
        }

        await ActivateItemAsync(Items[nextIndex]);
        NotifyOfStepPropertiesChanged();
    }

    private void NotifyOfStepPropertiesChanged()
    {
        // All three properties are raised together because each depends only on the active step's
        // flags.
        NotifyOfPropertyChange(() => IsSkipButtonVisible);
        NotifyOfPropertyChange(() => IsNextButtonVisible);
        NotifyOfPropertyChange(() => IsStepProgressBarVisible);
    }
}
