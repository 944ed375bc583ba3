/*
 * One step of a user-input survey, linked into a chain or tree through NextStep here and on each
 * option.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.SurveyEngine;

public record SurveyStep
{
    [JsonPropertyName("id")]
    public string Id { get; init; } = string.Empty;

    [JsonPropertyName("type")]
    public SurveyStepType Type { get; init; }

    [JsonPropertyName("prompt")]
    public string Prompt { get; init; } = string.Empty;

    [JsonPropertyName("hint")]
    public string? Hint { get; init; }

    /// <summary>
    /// Nullable, so an absent min_select stays null rather than becoming zero.
    /// </summary>
    [JsonPropertyName("min_select")]
    public int? MinSelect { get; init; }

    [JsonPropertyName("options")]
    public IReadOnlyList<SurveyStepOption> Options { get; init; } = [];

    [JsonPropertyName("scale")]
    public RatingScale? Scale { get; init; }

    /// <summary>
    /// Nested by value, so each branch is written out in full under the link that leads to it.
    /// </summary>
    [JsonPropertyName("next_step")]
    public SurveyStep? NextStep { get; init; }
}
