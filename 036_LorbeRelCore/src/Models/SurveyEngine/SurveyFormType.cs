/*
 * Form types converted through SurveyEnumConverter; CSAT aliases Csat (1), and CustomSurvey is 3.
 */
namespace LorbeRel.Core.Models.SurveyEngine;
[System.Text.Json.Serialization.JsonConverterAttribute(typeof(SurveyEnumConverter<SurveyFormType>))]
public enum SurveyFormType
{
    Unknown,
    Csat,
    OpenForm,

    // Members the application's callers use
    CSAT = Csat,
    CustomSurvey = 3
}
