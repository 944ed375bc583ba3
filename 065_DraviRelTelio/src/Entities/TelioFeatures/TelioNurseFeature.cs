/*
 * Immutable nurse section carrying only a fingerprint; the longer AddNurse overload builds a
 * dictionary instead.
 */
using Newtonsoft.Json;

namespace DraviRel.Telio.Entities.TelioFeatures
{
    public class TelioNurseFeature
    {
        [JsonProperty("fingerprint")]
        public string Fingerprint { get; }

        public TelioNurseFeature(string fingerprint)
        {
            Fingerprint = fingerprint;
        }
    }
}
