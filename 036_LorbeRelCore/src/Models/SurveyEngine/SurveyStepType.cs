/*
 * Step kinds converted through SurveyEnumConverter; Unknown is 0, and the Question-prefixed names
 * are separate values 5 to 8, not aliases of SingleChoice through OpenText.
 */
namespace LorbeRel.Core.Models.SurveyEngine;
[System.Text.Json.Serialization.JsonConverterAttribute(typeof(SurveyEnumConverter<SurveyStepType>))]
public enum SurveyStepType
{
    Unknown,
    SingleChoice,
    MultiChoice,
    Rating,
    OpenText,

    // Members the application's callers use
    QuestionMultiChoice,
    QuestionOpenText,
    QuestionRating,
    QuestionSingleChoice
}
