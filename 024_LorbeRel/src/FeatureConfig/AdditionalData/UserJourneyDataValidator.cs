/*
 * Filters questionnaires down to those that pass four checks: enabled, a non-blank CampaignId, a
 * ToleranceMargin not below zero, and a fulfilment sequence numbered 1 to n with named events. If
 * at least one passes, the passing ones are published together in a single FlowResolutionRequest
 * through the event facade and true is returned. Otherwise nothing is published and the result is
 * false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Messages.UserJourney;
using LorbeRel.Core.Models.UserJourney;
using LorbeRel.FeatureConfig.AdditionalData.Interfaces;
using LorbeRel.Shared;

namespace LorbeRel.FeatureConfig.AdditionalData;

public class UserJourneyDataValidator : IQuestionnaireValidator
{
    private readonly ILogger _log;
    private readonly IEventFacade _eventFacade;

    public UserJourneyDataValidator(IEventFacade eventFacade, ILogger<UserJourneyDataValidator> log)
    {
        _log = log;
        _eventFacade = eventFacade;
    }

    public bool ProcessQuestionnaires(Questionnaire[] questionnaires)
    {
        Questionnaire[] validQuestionnaires = Validate(questionnaires);
        if (validQuestionnaires.Length == 0)
        {
            return false;
        }

        // Only the filtered questionnaires are published. Rejected ones are dropped without a log
        // entry unless checking them threw.
        _eventFacade.Publish(new FlowResolutionRequest(validQuestionnaires));
        return true;
    }

    private Questionnaire[] Validate(Questionnaire[] questionnaires)
    {
        if (questionnaires.IsNullOrEmpty())
        {
            return [];
        }

        List<Questionnaire> validatedFlows = [];
        foreach (Questionnaire questionnaire in questionnaires)
        {
            if (QuestionnaireValid(questionnaire))
            {
                validatedFlows.Add(questionnaire);
            }
        }

        return validatedFlows.ToArray();
    }

    private bool QuestionnaireValid(Questionnaire questionnaire)
    {
        // Any exception while checking one questionnaire, such as reading a null entry, is logged
        // and rejects only that entry, so the rest of the array is still checked.
        try
        {
            return questionnaire.Enabled
                   && QuestionnaireFieldsValidForUse(questionnaire)
                   && IsFulfilmentSequenceValid(questionnaire.FulfilmentSequence);
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "Error validating questionnaire");
            return false;
        }
    }

    private static bool IsFulfilmentSequenceValid(QuestionnaireEvent[] sequence)
    {
        if (sequence.IsNullOrEmpty())
        {
            return false;
        }

        // Sorting first means array order does not matter. Positions 3,1,2 pass; 1,3 fails at
        // index 1 because 3 is not 2; and 1,1 fails on the duplicate.
        QuestionnaireEvent[] sortedSequence = sequence.OrderBy(x => x.EventPosition).ToArray();
        for (int i = 0; i < sortedSequence.Length; i++)
        {
            if (sortedSequence[i].EventPosition != i + 1 || string.IsNullOrWhiteSpace(sortedSequence[i].EventName))
            {
                return false;
            }
        }

        return true;
    }

    private static bool QuestionnaireFieldsValidForUse(Questionnaire questionnaire) =>
        !string.IsNullOrWhiteSpace(questionnaire.CampaignId) && !(questionnaire.ToleranceMargin < 0);
}
