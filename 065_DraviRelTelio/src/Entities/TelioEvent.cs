/*
 * JSON event made of a type string and a node body; ToString serializes the event back to JSON
 * through ResultExtensions.
 */
using Newtonsoft.Json;
using DraviRel.Telio.Results;

namespace DraviRel.Telio.Entities
{
    public class TelioEvent
    {
        [JsonProperty("type")]
        public string Type { get; set; } = string.Empty;

        [JsonProperty("body")]
        public TelioNode Body { get; set; } = new TelioNode();

        public override string ToString() => ResultExtensions.ToJson(this);
    }
}
