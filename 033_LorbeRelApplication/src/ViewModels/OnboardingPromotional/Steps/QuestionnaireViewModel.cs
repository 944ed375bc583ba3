using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;
using LorbeRel.Application.Commands;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.OnboardingPromotional.Steps;

/// <inheritdoc cref="Screen"/>
public class QuestionnaireViewModel : Screen, ILeapOnboardingStep
{
    private readonly IBridaLiaAnalytics _analytics;
    /// <summary>
    /// Starts with only the stepper shown; Continue appears once at least one option is picked.
    /// </summary>
    private LeapOnboardingGenericComponentsVisibility _visibleGenericItems = LeapOnboardingGenericComponentsVisibility.Stepper;

    /// <summary>
    /// Initializes a new instance of the <see cref="QuestionnaireViewModel"/> class.
    /// </summary>
    /// <param name="analytics">Instance of <see cref="IBridaLiaAnalytics"/>.</param>
    /// <param name="commandFactory">Instance of <see cref="ICommandFactory"/>.</param>
    public QuestionnaireViewModel(IBridaLiaAnalytics analytics, ICommandFactory commandFactory)
    {
        _analytics = analytics;
        // The command passes the clicked option straight to HandleSelection, which treats each
        // click as a toggle.
        OnSurveyItemSelectedCommand = commandFactory.Create<LeapOnboardingQuestionnaireOption>("OnSurveyItemSelectedCommand", HandleSelection);
    }

    /// <inheritdoc/>
    public event EventHandler? NavigateNextRequested;

    /// <summary>
    /// Gets the command executed when a questionnaire option is selected.
    /// </summary>
    public IAsyncRelayCommand OnSurveyItemSelectedCommand { get; }

    /// <summary>
    /// Gets or sets the visibility of generic onboarding navigation items.
    /// </summary>
    public LeapOnboardingGenericComponentsVisibility VisibleGenericItems
    {
        get => _visibleGenericItems;
        set
        {
            // Skips the change notification when the value is unchanged, so bindings only refresh
            // on a real switch.
            if (_visibleGenericItems == value)
            {
                return;
            }

            _visibleGenericItems = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Gets the available questionnaire options.
    /// </summary>
    public ObservableCollection<LeapOnboardingQuestionnaireOption> Options { get; } = new(LorbeRel.Shared.CollectionExtensions.GetEnumValues<LeapOnboardingQuestionnaireOption>());

    /// <summary>
    /// Gets the list of selected questionnaire results.
    /// </summary>
    public List<LeapOnboardingQuestionnaireOption> SurveyResults { get; } = [];

    /// <inheritdoc/>
    public int Position => 10;

    /// <inheritdoc/>
    public string AnalyticsScreenName => "onboarding_survey_screen";

    /// <summary>
    /// Builds analytics value for survey question.
    /// </summary>
    /// <returns>Selected options descriptions separated by comma.</returns>
    public string BuildAnalyticsValue()
    {
        // Order follows the order of selection, not enum order. Two picks give "a,b"; no picks
        // give an empty string.
        var results = SurveyResults
            .Select(x => x.GetAnalyticsDescription())
            .ToArray();
        return string.Join(',', results);
    }

    /// <inheritdoc/>
    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        _analytics.TabOrScreenShown(string.Empty, AnalyticsScreenName);
    }

    /// <summary>
    /// Toggle: a second click on an option removes it. Because Remove runs first, the list never
    /// holds duplicates.
    /// </summary>
    private Task HandleSelection(LeapOnboardingQuestionnaireOption option, CancellationToken token)
    {
        if (!SurveyResults.Remove(option))
        {
            SurveyResults.Add(option);
        }

        UpdateVisibility();
        return Task.CompletedTask;
    }

    private void UpdateVisibility()
    {
        // Re-evaluated after every toggle, so deselecting the last option hides Continue again.
        VisibleGenericItems = SurveyResults.Count > 0
            ? LeapOnboardingGenericComponentsVisibility.Stepper | LeapOnboardingGenericComponentsVisibility.ContinueButton
            : LeapOnboardingGenericComponentsVisibility.Stepper;
    }
}
