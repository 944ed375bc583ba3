/*
 * Builds the ordered list of onboarding steps, shows one at a time, and keeps a readable label for
 * the step about to be shown. On initialization it fills Items from the supplied steps, dropping
 * the step at position 20 when the current user's threat protection subscription is not active,
 * hands itself to each step as navigator, and then activates the first step. Steps call
 * UpdateAccessibilityLabelAndNavigateToNext to advance: it sets the label for the next step, waits
 * the given delay and activates that step, or from the last step waits and closes all popups
 * instead.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Application.ViewModels.Shell.ModularZones.Onboarding;

namespace LorbeRel.Application.ViewModels.Onboarding;

public class MainViewModel(
    IOnboardingZoneItems onboardingZoneItems,
    ICurrentUser currentUser,
    IDialogService dialogService,
    ILogger<MainViewModel> logger)
    : Conductor<IOnboardingStep>.Collection.OneActive, IOnboardingNavigator
{
    /// <summary>
    /// Position value of the step left out for users without an active threat protection
    /// subscription.
    /// </summary>
    private const int ThreatProtectionStepPosition = 20;

    private string _stepAccessibilityLabel = string.Empty;

    /// <summary>
    /// Progress shows only with three or more steps, so a two-step onboarding hides it.
    /// </summary>
    public bool IsProgressVisible => Items.Count > 2;

    public string StepAccessibilityLabel
    {
        get => _stepAccessibilityLabel;
        private set
        {
            if (!string.Equals(_stepAccessibilityLabel, value, StringComparison.Ordinal))
            {
                _stepAccessibilityLabel = value;
                NotifyOfPropertyChange(nameof(StepAccessibilityLabel));
            }
        }
    }

    public async Task UpdateAccessibilityLabelAndNavigateToNext(TimeSpan delay, CancellationToken cancellationToken = default)
    {
        // With no active item IndexOf gives -1, so nextIndex becomes 0 and the first step is
        // activated.
        var nextIndex = Items.IndexOf(ActiveItem) + 1;
        if (nextIndex >= Items.Count)
        {
            await Task.Delay(delay, cancellationToken);
            await dialogService.CloseAllPopups();
            return;
        }

        // The label changes before the delay, so it is updated ahead of the step itself.
        StepAccessibilityLabel = BuildStepAccessibilityLabel(nextIndex);
        await Task.Delay(delay, cancellationToken);
        // CancellationToken.None means the caller's token can stop only the delay, not the
        // activation that follows it.
        await ActivateItemAsync(Items[nextIndex], CancellationToken.None);
    }

    protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        await base.OnInitializeAsync(cancellationToken);
        // Clearing first keeps Items equal to just the filtered steps.
        Items.Clear();

        // Steps keep the order the zone supplies; Position is used here only for the filter.
        Items.AddRange(
            !currentUser.IsThreatProtectionSubscriptionActive()
                ? onboardingZoneItems.OnboardingSteps.Where(step => step.Position is not ThreatProtectionStepPosition)
                : onboardingZoneItems.OnboardingSteps);

        if (Items.Count == 0)
        {
            logger.LogWarning("No onboarding steps available to display.");
            return;
        }

        // Every step gets its navigator before the first one is activated.
        InitializeNavigation();
        logger.LogInformation("Activating the Onboarding with {stepsCount} steps.", Items.Count);
        await ActivateItemAsync(Items[0], cancellationToken);
        StepAccessibilityLabel = BuildStepAccessibilityLabel(0);
    }

    private void InitializeNavigation()
    {
        foreach (var step in Items)
        {
            step.OnNavigationInitialized(this);
        }
    }

    private string BuildStepAccessibilityLabel(int index)
    {
        if (index < 0 || index >= Items.Count || Items[index] is not { } step)
        {
            return string.Empty;
        }

        var title = step.Title.Trim();
        var description = step.Description.Trim();

        // A title without closing punctuation gets a period, so "Welcome" with description "Pick a
        // server" gives "Welcome. Pick a server", while "Ready!" stays unchanged.
        if (!string.IsNullOrWhiteSpace(title) && !".!?".Contains(title[^1]))
        {
            title += ".";
        }

        return string.IsNullOrWhiteSpace(description) ? title : $"{title} {description}";
    }
}
