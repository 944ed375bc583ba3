/*
 * Labels for the two ends of a rating scale, both defaulting to empty strings.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.SurveyEngine;

public record RatingScale
{
    [JsonPropertyName("min_label")]
    public string MinLabel { get; init; } = string.Empty;

    [JsonPropertyName("max_label")]
    public string MaxLabel { get; init; } = string.Empty;
}
