/*
 * Onboarding step at position 10 that lists every questionnaire option and moves on once the user
 * picks one or skips. Selection is possible only while the step is active, because the command's
 * can-execute check reads IsActive. Activation and deactivation re-raise CanExecuteChanged so
 * bound controls refresh. A choice is logged to analytics by its description, or as "skip" when
 * the parameter is null, and then the navigator advances after 500 ms.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Onboarding.Steps;

public class QuestionnaireViewModel : Screen, IOnboardingStep
{
    private IOnboardingNavigator? _navigator;
    private readonly IBridaLiaAnalytics _analytics;

    /// <summary>
    /// Filled once at construction with the values GetEnumValues returns for the option type.
    /// </summary>
    public ObservableCollection<OnboardingQuestionnaireOption> Options { get; } = new(LorbeRel.Shared.CollectionExtensions.GetEnumValues<OnboardingQuestionnaireOption>());

    public QuestionnaireViewModel(
        ICommandFactory commandFactory,
        IBridaLiaAnalytics analytics)
    {
        _analytics = analytics;

        // The parameter is ignored, so a null option can be sent too; only IsActive decides
        // enablement.
        bool AreStepActionsEnabled(OnboardingQuestionnaireOption? _) => IsActive;

        SelectOptionCommand = commandFactory.Create<OnboardingQuestionnaireOption?>("SelectOption", SelectOption, AreStepActionsEnabled);
    }

    public string AnalyticsScreenName => "onboarding_survey_screen";
    
    public string Title => TranslationKeys.QuestionnaireStepHeaderText.GetEnumValue();

    public string Description => TranslationKeys.QuestionnaireStepContentText.GetEnumValue();

    public int Position => 10;

    public IAsyncRelayCommand<OnboardingQuestionnaireOption?> SelectOptionCommand { get; }

    public void OnNavigationInitialized(IOnboardingNavigator navigator)
    {
        _navigator = navigator;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);

        // Bound controls re-query the IsActive-based check here and again on deactivation.
        SelectOptionCommand.NotifyCanExecuteChanged();
        _analytics.TabOrScreenShown(string.Empty, AnalyticsScreenName);
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        await base.OnDeactivateAsync(close, cancellationToken);

        SelectOptionCommand.NotifyCanExecuteChanged();
    }

    private async Task SelectOption(OnboardingQuestionnaireOption? option, CancellationToken token)
    {
        // A null option is recorded as "skip", which lets the user move on without answering.
        _analytics.ButtonClicked(AnalyticsScreenName, "survey_response", option?.GetAnalyticsDescription() ?? "skip");

        await (_navigator?.UpdateAccessibilityLabelAndNavigateToNext(TimeSpan.FromMilliseconds(500), token) ?? Task.CompletedTask);
    }
}
