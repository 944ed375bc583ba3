/*
 * Survey step of onboarding: it lists every questionnaire option and toggles each one in or out of
 * SurveyResults when the selection command fires. The title and button always show, and the
 * remaining generic components appear once at least one answer is picked. BuildAnalyticsValue
 * turns the picked answers into a comma-joined string in selection order, and activation logs a
 * screen-shown event.
 */
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Analytics;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;
using LorbeRel.Application.Commands;
using LorbeRel.Shared;
using System.Collections.ObjectModel;

namespace LorbeRel.Application.ViewModels.LeapOnboarding.Steps;

public class QuestionnaireViewModel : Screen, ILeapOnboardingStep
{
    private readonly IBridaLiaAnalytics _analytics;
    public event EventHandler? NavigateNextRequested;

    public IAsyncRelayCommand OnSurveyItemSelectedCommand { get; }

    public ObservableCollection<LeapOnboardingQuestionnaireOption> Options { get; } = new(LorbeRel.Shared.CollectionExtensions.GetEnumValues<LeapOnboardingQuestionnaireOption>());
    /// <summary>
    /// Keeps the order of selection, and an option appears at most once because a second pick
    /// removes it again.
    /// </summary>
    public List<LeapOnboardingQuestionnaireOption> SurveyResults { get; } = [];

    public LeapOnboardingGenericComponentsVisibility VisibleGenericItems
    {
        get;
        set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(VisibleGenericItems));
        }
    } = LeapOnboardingGenericComponentsVisibility.TitleAndButton;

    public int Position => 10;
    public string AnalyticsScreenName => "onboarding_survey_screen";

    public QuestionnaireViewModel(IBridaLiaAnalytics analytics, ICommandFactory commandFactory)
    {
        _analytics = analytics;
        OnSurveyItemSelectedCommand = commandFactory.Create<LeapOnboardingQuestionnaireOption>(nameof(OnSurveyItemSelectedCommand), HandleSelection);
    }


    public string BuildAnalyticsValue()
    {
        // Example: picking option A and then option B yields A's and B's analytics descriptions
        // joined as "a,b"; with nothing picked the result is an empty string.
        string[] surveyValues = [.. SurveyResults.Select(x => x.GetAnalyticsDescription())];
        return string.Join(',', surveyValues);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        _analytics.TabOrScreenShown(string.Empty, AnalyticsScreenName);
    }

    private Task HandleSelection(LeapOnboardingQuestionnaireOption option, CancellationToken token)
    {
        // Remove returns false when the option was absent, so the same call toggles: the first
        // click adds the option and the second removes it.
        if (!SurveyResults.Remove(option))
        {
            SurveyResults.Add(option);
        }

        UpdateVisibility();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Dropping back to zero answers hides the extra components again, and the setter skips the
    /// notification when the value is unchanged.
    /// </summary>
    private void UpdateVisibility() =>
        VisibleGenericItems = SurveyResults.Count > 0
            ? LeapOnboardingGenericComponentsVisibility.All
            : LeapOnboardingGenericComponentsVisibility.TitleAndButton;
}
