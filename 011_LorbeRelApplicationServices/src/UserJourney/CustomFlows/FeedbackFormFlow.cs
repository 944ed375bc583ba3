/*
 * Tracks user journey events against a feedback questionnaire's expected sequence and publishes
 * UserJourneySequenceFulfilled once it is met. A FlowResolutionRequest supplies the first
 * questionnaire; its campaign id, tolerance margin and core-validation flag are stored, and
 * PopulateSequence is called with it unless that campaign was already filled out. ProcessEvent
 * does nothing until OnAfterStartup has found tracking enabled and a sequence is present. On
 * fulfilment it clears the sequence, checks eligibility and publishes without awaiting.
 */
using Microsoft.Extensions.Logging;
using LorbeRel.Application.Services.UserJourney.Interfaces;
using LorbeRel.Application.Services.UserJourneyFlows;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Messages.UserJourney;
using LorbeRel.Core.Models.UserJourney;
using BrareVan.Communication.InProcess;
using IEventFacade = LorbeRel.Core.Interfaces.IEventFacade;

namespace LorbeRel.Application.Services.UserJourney.CustomFlows;

public class FeedbackFormFlow : SequentialFlow, IUserJourneyFlow,
    IEventHandler<FlowResolutionRequest>, IAfterStartup
{
    private readonly ILogger<FeedbackFormFlow> _logger;
    private readonly IEventFacade _eventFacade;
    private readonly IQuestionnaireEligibilityValidator _questionnaireEligibilityValidator;
    private readonly IUserJourneyFeatureConfig _userJourneyFeatureConfig;
    /// <summary>
    /// False until OnAfterStartup completes, so events processed before then are ignored.
    /// </summary>
    private bool _featureEnabled;

    public bool IgnoreCoreValidation { get; private set; }

    public override int? ToleranceMargin { get; protected set; }

    public override SortedDictionary<int, string> CurrentFlowSequence { get; set; } = [];

    public string CampaignId { get; private set; } = string.Empty;

    public FeedbackFormFlow(
        IEventFacade eventFacade,
        IQuestionnaireEligibilityValidator questionnaireEligibilityValidator,
        IUserJourneyFeatureConfig userJourneyFeatureConfig,
        ILogger<FeedbackFormFlow> logger)
    {
        _eventFacade = eventFacade;
        _questionnaireEligibilityValidator = questionnaireEligibilityValidator;
        _userJourneyFeatureConfig = userJourneyFeatureConfig;
        _logger = logger;
    }

    public async Task OnAfterStartup()
    {
        _featureEnabled = await _userJourneyFeatureConfig.IsUserJourneyTrackingFeatureEnabled();
    }

    public Task Handle(FlowResolutionRequest notification, CancellationToken cancellationToken)
    {
        try
        {
            // Only the first questionnaire is used; a null list returns early, but an empty list
            // throws and is caught and logged below.
            var questionnaire = notification.Questionnaires?[0];
            if (questionnaire == null)
            {
                return Task.CompletedTask;
            }

            CampaignId = questionnaire.CampaignId;
            ToleranceMargin = questionnaire.ToleranceMargin;
            IgnoreCoreValidation = questionnaire.IgnoreCoreValidation;

            if (_questionnaireEligibilityValidator.QuestionnaireAlreadyFilledOut(CampaignId))
            {
                // Clearing drops any sequence from an earlier request, so ProcessEvent stops
                // matching for a campaign already answered.
                CurrentFlowSequence.Clear();
                return Task.CompletedTask;
            }

            PopulateSequence(questionnaire);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Flow tracker: Error while populating sequence");
        }

        return Task.CompletedTask;
    }

    public async Task ProcessEvent(string userJourneyEventName, CancellationToken cancellationToken)
    {
        try
        {
            if (!_featureEnabled || CurrentFlowSequence.Count == 0)
            {
                return;
            }

            var result = EvaluateSequenceFulfilment(userJourneyEventName);

            if (result)
            {
                // Cleared before the eligibility check, so no further event matches until a new
                // FlowResolutionRequest fills the sequence again, even when the user is
                // ineligible.
                CurrentFlowSequence.Clear();

                if (!await _questionnaireEligibilityValidator.QuestionnaireValidForUser(CampaignId, IgnoreCoreValidation))
                {
                    return;
                }

                // PublishAndForget is not awaited, so this returns without waiting for
                // subscribers.
                _eventFacade.PublishAndForget(new UserJourneySequenceFulfilled(CampaignId), cancellationToken);
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Flow tracker: Failed to process UserJourney event");
        }
    }
}
