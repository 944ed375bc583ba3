/*
 * Takes a SurveyConfig and synchronously returns a processed SurveyConfig.
 */
namespace LorbeRel.Core.Models.SurveyEngine;
public interface ISurveyConfigValidator
{
    SurveyConfig ProcessSurveys(SurveyConfig config);
}
