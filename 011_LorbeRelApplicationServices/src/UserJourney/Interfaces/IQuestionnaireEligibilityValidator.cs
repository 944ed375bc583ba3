/*
 * Contract with an async eligibility check that can skip core validation, and a synchronous
 * filled-out check per campaign.
 */
using System.Threading.Tasks;

namespace LorbeRel.Application.Services.UserJourney.Interfaces;

public interface IQuestionnaireEligibilityValidator
{
    Task<bool> QuestionnaireValidForUser(string campaignId, bool ignoreCoreValidation);

    bool QuestionnaireAlreadyFilledOut(string campaignId);
}
