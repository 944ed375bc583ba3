/*
 * JSON record for one survey form with snake_case property names; Content and Steps are both
 * nullable, so nothing here ties either one to the form Type.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.SurveyEngine;

public record SurveyForm
{
    [JsonPropertyName("id")]
    public string Id { get; init; } = string.Empty;

    [JsonPropertyName("type")]
    public SurveyFormType Type { get; init; }

    [JsonPropertyName("priority")]
    public int Priority { get; init; }

    [JsonPropertyName("triggers")]
    public IReadOnlyList<string> Triggers { get; init; } = [];

    [JsonPropertyName("trigger_count")]
    public int TriggerCount { get; init; }

    [JsonPropertyName("frequency_days")]
    public int FrequencyDays { get; init; }

    [JsonPropertyName("content")]
    public Content? Content { get; init; }

    /// <summary>
    /// Holds only the first step; later steps are reached through NextStep links on the step or its
    /// options.
    /// </summary>
    [JsonPropertyName("steps")]
    public SurveyStep? Steps { get; init; }
}
