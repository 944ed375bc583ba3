/*
 * Selectable answer within a step; its own NextStep lets a choice branch to a different follow-up
 * step.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.SurveyEngine;

public record SurveyStepOption
{
    [JsonPropertyName("id")]
    public string Id { get; init; } = string.Empty;

    [JsonPropertyName("label")]
    public string Label { get; init; } = string.Empty;

    [JsonPropertyName("next_step")]
    public SurveyStep? NextStep { get; init; }
}
