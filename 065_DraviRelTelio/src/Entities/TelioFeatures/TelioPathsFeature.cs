/*
 * Paths section whose priority list is only "udp-hole-punch" when hole punching is enabled,
 * otherwise only "relay"; it never holds both.
 */
using Newtonsoft.Json;

namespace DraviRel.Telio.Entities.TelioFeatures
{
    public class TelioPathsFeature
    {
        [JsonProperty("priority")]
        public string[] Priorities { get; }


        public TelioPathsFeature(bool udpHolePunchEnabled)
        {
            Priorities = udpHolePunchEnabled
                ? new[] { "udp-hole-punch", }
                : new[] { "relay" };
        }
    }
}
