using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.SurveyEngine;

/// <summary>
/// Per-feature prompt budget: at most MaxPromptsPerWindow prompts within WindowDays, plus its own
/// cooldown.
/// </summary>
public record SurveyFeature
{
    [JsonPropertyName("id")]
    public string Id { get; init; } = string.Empty;

    [JsonPropertyName("enabled")]
    public bool Enabled { get; init; } = true;

    /// <summary>
    /// Defaults to one prompt per seven-day window when the payload omits these fields.
    /// </summary>
    [JsonPropertyName("max_prompts_per_window")]
    public int MaxPromptsPerWindow { get; init; } = 1;

    /// <summary>Rolling window in days our frequency budget applies to.</summary>
    [JsonPropertyName("window_days")]
    public int WindowDays { get; init; } = 7;

    /// <summary>Anti-fatigue hours since the last prompt of this feature, before another prompt can run.</summary>
    [JsonPropertyName("feature_cooldown_hours")]
    public int FeatureCooldownHours { get; init; }

    /// <summary>
    /// Defaults to an empty list, so a feature without forms has nothing to show.
    /// </summary>
    [JsonPropertyName("forms")]
    public IReadOnlyList<SurveyForm> Forms { get; init; } = [];
}
