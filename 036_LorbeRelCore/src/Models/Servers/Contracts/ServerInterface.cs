/*
 * JSON contract for the interface section: private_key, address and dns, each read into a settable
 * string.
 */
using Newtonsoft.Json;

namespace LorbeRel.Core.Models.Servers.Contracts
{
    public class ServerInterface
    {
        [JsonProperty("private_key")]
        public string PrivateKey { get; set; }

        [JsonProperty("address")]
        public string Address { get; set; }

        [JsonProperty("dns")]
        public string Dns { get; set; }
    }
}
