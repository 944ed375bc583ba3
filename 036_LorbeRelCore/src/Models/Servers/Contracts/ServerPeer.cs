/*
 * JSON contract for the peer section; public key, allowed IPs and endpoint stay raw strings, while
 * persistent_keepalive must parse as an integer.
 */
using Newtonsoft.Json;

namespace LorbeRel.Core.Models.Servers.Contracts
{
    public class ServerPeer
    {
        [JsonProperty("public_key")]
        public string PublicKey { get; set; }

        [JsonProperty("allowed_ips")]
        public string AllowedIps { get; set; }

        [JsonProperty("endpoint")]
        public string Endpoint { get; set; }

        [JsonProperty("persistent_keepalive")]
        public int PersistentKeepalive { get; set; }
    }
}
