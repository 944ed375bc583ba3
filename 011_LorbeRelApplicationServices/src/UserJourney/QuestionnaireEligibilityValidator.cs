/*
 * Decides whether a user may be offered a questionnaire campaign. A campaign already in the
 * settings' QuestionnaireCampaigns list is rejected at once. Otherwise the caller's ignore flag or
 * the remote feedback-eligibility API decides. Because the settings check runs first, the API is
 * only called for campaigns not yet filled out.
 */
using BrareVan.Infrastructure.Settings;
using LorbeRel.Application.Services.UserJourney.Interfaces;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.UserJourney;
using LorbeRel.Infrastructure.Api;

namespace LorbeRel.Application.Services.UserJourney;

public class QuestionnaireEligibilityValidator : IQuestionnaireEligibilityValidator
{
    private IList<QuestionnaireCampaign> _filledQuestionnaires;
    private readonly IAppSettingsManager _appSettingsManager;
    private readonly IFeedbackEligibilityApiClient _feedbackEligibilityApiClient;

    public QuestionnaireEligibilityValidator(IAppSettingsManager appSettingsManager,
        IFeedbackEligibilityApiClient feedbackEligibilityApiClient)
    {
        _appSettingsManager = appSettingsManager;
        _feedbackEligibilityApiClient = feedbackEligibilityApiClient;
    }

    public async Task<bool> QuestionnaireValidForUser(string campaignId, bool ignoreCoreValidation)
    {
        var isEligible = !QuestionnaireAlreadyFilledOut(campaignId);

        if (isEligible)
        {
            isEligible = await UserAllowedToFillOutQuestionnaire(campaignId, ignoreCoreValidation)
                .ConfigureAwait(false);
        }

        return isEligible;
    }

    public bool QuestionnaireAlreadyFilledOut(string campaignId)
    {
        // The list is re-read from settings on every call and cached in the field. A null list
        // counts as not filled out, and campaign ids are matched with string Equals, which is
        // ordinal and case-sensitive.
        _filledQuestionnaires = _appSettingsManager.Get().QuestionnaireCampaigns;
        return _filledQuestionnaires?.Any(x => x.CampaignId.Equals(campaignId)) is true;
    }

    private async Task<bool> UserAllowedToFillOutQuestionnaire(string campaignId, bool ignoreCoreValidation)
    {
        if (ignoreCoreValidation)
        {
            return true;
        }

        // A null API response counts as not eligible, the same as IsFeedbackNeeded being false.
        return (await _feedbackEligibilityApiClient
           .GetFeedbackEligibility(campaignId).ConfigureAwait(false))?.IsFeedbackNeeded is true;
    }
}
