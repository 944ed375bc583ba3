/*
 * Drives a promotional onboarding flow as a Caliburn conductor that shows one step at a time. The
 * constructor gathers four fixed steps plus zone-provided content steps. On activation they are
 * sorted by Position and kept only if available, and the first one is activated. Next and skip
 * commands, or a step's own NavigateNextRequested event, advance through Items. After the last
 * step it saves completion, runs each step's AfterAllStepsCompleted and publishes
 * LeapOnboardingCompleted. Every activation also publishes a top bar colour based on the step's
 * light background image and the current theme.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Melranex.UI.Controls.Theming;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Themes;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Localization;
using LorbeRel.Application.ViewModels.OnboardingPromotional.Steps;
using LorbeRel.Application.ViewModels.Shell.ModularZones.LeapOnboarding;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.PreferredLocation;
using LorbeRel.Core.Messages.Shell;
using LorbeRel.Core.Models.Notifications.LeapOnboarding;

namespace LorbeRel.Application.ViewModels.OnboardingPromotional
{
    public class MainViewModel : Caliburn.Micro.Conductor<ILeapOnboardingStep>.Collection.OneActive
    {
        /// <summary>
        /// Sent as the top bar colour only while a light theme is active and the current step has a
        /// light background image.
        /// </summary>
        private const string PromotionalLightBackgroundHex = "#B4D3FA";

        /// <summary>
        /// Every candidate step, built once in the constructor; Items is rebuilt from this array on
        /// each activation.
        /// </summary>
        private readonly ILeapOnboardingStep[] _steps;
        private readonly IEventFacade _eventFacade;
        private readonly IAppSettingsManager _settingsManager;
        private readonly ILogger<MainViewModel> _logger;
        private readonly IBridaLiaAnalytics _analytics;
        private readonly IThemeManager _themeManager;

        public MainViewModel(
            QuestionnaireViewModel questionnaire,
            DarkWebMonitorViewModel darkWebMonitor,
            ConnectionViewModel connection,
            ReadyToConnectViewModel readyToConnect,
            ILeapOnboardingZoneItems leapOnboardingZoneItems,
            IEventFacade eventFacade,
            IAppSettingsManager settingsManager,
            ICommandFactory commandFactory,
            ILogger<MainViewModel> logger,
            IBridaLiaAnalytics analytics,
            IThemeManager themeManager)
        {
            // Only zone steps of type LeapOnboardingZoneContentViewModel join the flow; other zone
            // onboarding steps are dropped.
            var leapOnboardingSteps =
                leapOnboardingZoneItems.OnboardingSteps.Where(step => step is LeapOnboardingZoneContentViewModel).ToArray();
            var steps = new List<ILeapOnboardingStep> { questionnaire, darkWebMonitor, connection, readyToConnect };
            steps.AddRange(leapOnboardingSteps);
            _steps = steps.ToArray();
            _eventFacade = eventFacade;
            _settingsManager = settingsManager;
            _logger = logger;
            _analytics = analytics;
            _themeManager = themeManager;

            // Reports a "next" analytics click, unlike advancing through the step's own
            // NavigateNextRequested event.
            ProceedToNextCommand = commandFactory.Create("ProceedToNextCommand", ct => ProceedToNext(true, ct));
            SkipToNextCommand = commandFactory.Create("SkipToNextCommand", SkipToNext);
        }

        public IAsyncRelayCommand ProceedToNextCommand { get; }

        public IAsyncRelayCommand SkipToNextCommand { get; }

        /// <summary>
        /// Each visibility flag reads from the active step's VisibleGenericItems and is false while
        /// no step is active.
        /// </summary>
        public bool IsSkipButtonVisible =>
            ActiveItem?.VisibleGenericItems.HasFlag(LeapOnboardingGenericComponentsVisibility.SkipButton) == true;

        public bool IsStepProgressBarVisible =>
            ActiveItem?.VisibleGenericItems.HasFlag(LeapOnboardingGenericComponentsVisibility.StepsProgressBar) == true;

        public bool IsNextButtonVisible =>
            ActiveItem?.VisibleGenericItems.HasFlag(LeapOnboardingGenericComponentsVisibility.NextButton) == true;

        /// <summary>
        /// Only progressible steps count toward the progress bar, so it can show fewer steps than
        /// Items holds.
        /// </summary>
        public ILeapOnboardingStep[] ValidItemsForStepProgressBar => Items.Where(x => x.IsProgressible).ToArray();

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Steps are sorted by Position before filtering, so the order of constructor arguments
            // does not decide display order.
            var steps = _steps.OrderBy(s => s.Position).ToArray();
            Items.Clear();
            foreach (var item in steps)
            {
                if (await item.EvaluateIsAvailable())
                {
                    Items.Add(item);
                }
            }

            // With no available steps the method returns before base activation, so nothing is
            // activated and no handler is registered.
            if (Items.Count == 0)
            {
                _logger.LogWarning("Unable to display any promotional onboarding steps.");
                return;
            }

            _logger.LogInformation("Activating the promotional Onboarding with {stepsCount} steps.", Items.Count);
            await ActivateItemAsync(Items[0], cancellationToken);
            // The weak handler goes on the step active at this point, the first one, and refreshes
            // the button and progress bar flags when that step changes a property.
            WeakEventManager<INotifyPropertyChanged, PropertyChangedEventArgs>.AddHandler(ActiveItem, "PropertyChanged", StepPropertyChanged);
            NotifyOfStepPropertiesChanged();
            NotifyOfPropertyChange(() => ValidItemsForStepProgressBar);
            await base.OnActivateAsync(cancellationToken);
        }

        public override async Task ActivateItemAsync(ILeapOnboardingStep item, CancellationToken cancellationToken = default)
        {
            // Handlers are attached before base activation and removed when another item is activated
            // or after base deactivation, so only the active item is subscribed.
            if (ActiveItem != null)
            {
                ActiveItem.NavigateNextRequested -= ActiveItemOnNavigateNextRequested;
                ActiveItem.PropertyChanged -= ActiveItemOnPropertyChanged;
            }

            // Removing before adding keeps one subscription even when the item is already
            // subscribed, for example when the active item is activated again.
            item.NavigateNextRequested -= ActiveItemOnNavigateNextRequested;
            item.PropertyChanged -= ActiveItemOnPropertyChanged;
            item.NavigateNextRequested += ActiveItemOnNavigateNextRequested;
            item.PropertyChanged += ActiveItemOnPropertyChanged;
            await base.ActivateItemAsync(item, cancellationToken);
            // Runs after base activation so ActiveItem is already the new step when the colour is
            // chosen.
            UpdateTopBarBackground(cancellationToken);
        }

        public override async Task DeactivateItemAsync(ILeapOnboardingStep item, bool close, CancellationToken cancellationToken = default)
        {
            // Handlers are detached only after base deactivation, so the step can still raise
            // events while it deactivates.
            await base.DeactivateItemAsync(item, close, cancellationToken);
            item.NavigateNextRequested -= ActiveItemOnNavigateNextRequested;
            item.PropertyChanged -= ActiveItemOnPropertyChanged;
        }

        private void ActiveItemOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to the light background image affects the top bar; other property
            // changes are ignored here.
            if (e.PropertyName == nameof(ILeapOnboardingStep.BackgroundLightImageSource))
            {
                UpdateTopBarBackground(CancellationToken.None);
            }
        }

        protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            // Publishing null restores the default top bar colour when the whole flow is left.
            _eventFacade.PublishAndForget(new SetTopBarBackgroundColorRequested(null), cancellationToken);
            await base.OnDeactivateAsync(close, cancellationToken);
        }

        private void UpdateTopBarBackground(CancellationToken cancellationToken)
        {
            // For example, a step with a light image under the Light theme gives the light hex,
            // and the same step under any other theme gives null.
            var useLight = ActiveItem?.BackgroundLightImageSource is not null
                && _themeManager.GetActiveTheme() == Theme.Light;
            _eventFacade.PublishAndForget(
                new SetTopBarBackgroundColorRequested(useLight ? PromotionalLightBackgroundHex : null),
                cancellationToken);
        }

        private void StepPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyOfStepPropertiesChanged();
        }

        private void ActiveItemOnNavigateNextRequested(object sender, EventArgs e)
        {
            // The task is not awaited, so the event handler returns before navigation finishes,
            // and no analytics are reported.
            ProceedToNext(false);
        }

        private async Task ProceedToNext(bool reportAnalytics, CancellationToken cancellationToken = default)
        {
            // The index is taken before BeforeExit runs. With five items and index 4 active,
            // nextIndex is 5, which equals Count, so the completion branch runs.
            var nextIndex = Items.IndexOf(ActiveItem) + 1;

            var canProceed = await ActiveItem.BeforeExit(cancellationToken);
            // The analytics click is recorded even when BeforeExit refuses to leave the step.
            if (reportAnalytics)
            {
                _analytics.ButtonClicked(ActiveItem.AnalyticsScreenName, "next", ActiveItem.BuildAnalyticsValue());
            }

            // BeforeExit returning false keeps the current step active and skips both navigation
            // and completion.
            if (!canProceed)
            {
                return;
            }

            if (nextIndex < Items.Count)
            {
                await ActivateItemAsync(Items[nextIndex], CancellationToken.None);
                NotifyOfStepPropertiesChanged();
            }
            else
            {
                // The completion flag is saved before the completion events go out, so handlers of
                // those events read the saved setting.
                _settingsManager.Save(settings => { settings.OnboardingCompleted = true; });
                await _eventFacade.PublishAsync(new PreferredLocationSettingsChanged(), cancellationToken);
                // Each step's AfterAllStepsCompleted is awaited in display order, one after
                // another.
                foreach (var step in Items)
                {
                    await step.AfterAllStepsCompleted(cancellationToken);
                }

                await _eventFacade.PublishAsync(new LeapOnboardingCompleted(), cancellationToken);
            }
        }

        private async Task SkipToNext(CancellationToken cancellationToken = default)
        {
            // Skipping sends a null analytics value and does not call BeforeExit, so the step's
            // exit check is bypassed.
            _analytics.ButtonClicked(ActiveItem.AnalyticsScreenName, "skip", null);
            var nextIndex = Items.IndexOf(ActiveItem) + 1;
            // The next index is used without a bounds check, and skipping never takes the
            // completion path.
            await ActivateItemAsync(Items[nextIndex], CancellationToken.None);
            NotifyOfStepPropertiesChanged();
        }

        /// <summary>
        /// Raises change notifications for the three visibility flags so the view reads them again
        /// for the newly active step.
        /// </summary>
        private void NotifyOfStepPropertiesChanged()
        {
            NotifyOfPropertyChange(() => IsSkipButtonVisible);
            NotifyOfPropertyChange(() => IsNextButtonVisible);
            NotifyOfPropertyChange(() => IsStepProgressBarVisible);
        }
    }
}
