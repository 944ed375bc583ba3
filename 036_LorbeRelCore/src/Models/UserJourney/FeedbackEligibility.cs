/*
 * Reads the JSON "active" flag into IsFeedbackNeeded; a missing field leaves it false.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.UserJourney
{
    public struct FeedbackEligibility
    {
        [JsonPropertyName("active")]
        public bool IsFeedbackNeeded { get; set; }
    }
}
