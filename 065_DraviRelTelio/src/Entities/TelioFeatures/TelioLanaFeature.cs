/*
 * Immutable lana section holding an event path and a prod flag, serialized by Newtonsoft.Json as
 * event_path and prod.
 */
using Newtonsoft.Json;

namespace DraviRel.Telio.Entities.TelioFeatures
{
    public class TelioLanaFeature
    {
        [JsonProperty("event_path")]
        public string EventPath { get; }

        [JsonProperty("prod")]
        public bool IsProd { get; }

        public TelioLanaFeature(string eventPath, bool isProd)
        {
            EventPath = eventPath;
            IsProd = isProd;
        }
    }
}
