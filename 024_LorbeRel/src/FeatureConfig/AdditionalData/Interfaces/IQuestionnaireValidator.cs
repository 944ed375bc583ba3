/*
 * Takes questionnaires and reports with a bool whether they were accepted.
 */
using LorbeRel.Core.Models.UserJourney;

namespace LorbeRel.FeatureConfig.AdditionalData.Interfaces;

public interface IQuestionnaireValidator
{
    public bool ProcessQuestionnaires(Questionnaire[] flows);
}
