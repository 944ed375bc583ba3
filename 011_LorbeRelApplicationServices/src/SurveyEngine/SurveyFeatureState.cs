/*
 * Per-feature prompt times, pruned to the feature's window whenever a form is shown.
 */
namespace LorbeRel.Application.Services.SurveyEngine;

public class SurveyFeatureState
{
    public DateTimeOffset[] PromptTimestamps { get; set; } = [];
}
