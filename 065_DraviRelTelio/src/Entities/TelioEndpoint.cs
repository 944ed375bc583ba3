/*
 * JSON shape of one peer endpoint: an address string and a primary flag.
 */
using Newtonsoft.Json;

namespace DraviRel.Telio.Entities
{
    public class TelioEndpoint
    {
        [JsonProperty("primary")]
        public bool Primary { get; set; }

        [JsonProperty("address")]
        public string Address { get; set; } = string.Empty;
    }
}
