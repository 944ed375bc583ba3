/*
 * Question content read from JSON: the question text, a rating scale and an optional follow-up,
 * each under a snake_case name.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.SurveyEngine;

public record Content
{
    [JsonPropertyName("question")]
    public string Question { get; init; } = string.Empty;

    [JsonPropertyName("scale")]
    public RatingScale Scale { get; init; }

    [JsonPropertyName("follow_up")]
    public FollowUp FollowUp { get; init; }
}
