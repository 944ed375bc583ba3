/*
 * Describes a questionnaire campaign read from JSON: its id, tolerance margin, enabled flag and
 * the positioned events that fulfil it. Most properties are get-only, so System.Text.Json fills
 * them through the single constructor, matching parameters to properties by name.
 * IgnoreCoreValidation alone is settable and stays false when absent.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.UserJourney
{
    public class Questionnaire
    {
        [JsonPropertyName("CampaignId")]
        public string CampaignId { get; }

        [JsonPropertyName("ToleranceMargin")]
        public int ToleranceMargin { get; }

        [JsonPropertyName("Enabled")]
        public bool Enabled { get; }

        [JsonPropertyName("IgnoreCoreValidation")]
        public bool IgnoreCoreValidation { get; set; } = false;

        [JsonPropertyName("FulfilmentSequence")]
        public QuestionnaireEvent[] FulfilmentSequence { get; }

        public Questionnaire(string campaignId, int toleranceMargin, QuestionnaireEvent[] fulfilmentSequence, bool enabled)
        {
            CampaignId = campaignId;
            ToleranceMargin = toleranceMargin;
            FulfilmentSequence = fulfilmentSequence;
            Enabled = enabled;
        }
    }
}
