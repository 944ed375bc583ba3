/*
 * One step of a questionnaire's fulfilment sequence, holding its position and event name. Both are
 * set through the constructor, which System.Text.Json also uses when reading these JSON names.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.UserJourney
{
    public class QuestionnaireEvent
    {
        public QuestionnaireEvent(int eventPosition, string eventName)
        {
            EventPosition = eventPosition;
            EventName = eventName;
        }

        [JsonPropertyName("EventPosition")]
        public int EventPosition { get; }

        [JsonPropertyName("EventName")]
        public string EventName { get; }
    }
}
