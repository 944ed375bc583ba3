/*
 * Whole persisted survey state, keyed by form id and feature id.
 */
namespace LorbeRel.Application.Services.SurveyEngine;

public class SurveyState
{
    public Dictionary<string, SurveyFormState> Forms { get; set; } = [];
    public Dictionary<string, SurveyFeatureState> Features { get; set; } = [];
}
