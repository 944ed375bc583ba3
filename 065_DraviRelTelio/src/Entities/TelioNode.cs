/*
 * JSON shape of a peer node: exit and VPN flags, public key, state, allowed IPs, endpoints and
 * hostname. The public fields start as empty strings and empty arrays, so a node deserialized from
 * JSON that lacks some keys has no null members.
 */
using Newtonsoft.Json;

namespace DraviRel.Telio.Entities
{
    public class TelioNode
    {
        [JsonProperty("is_exit")]
        public bool IsExit;

        [JsonProperty("is_vpn")]
        public bool IsVpn;

        [JsonProperty("public_key")]
        public string PublicKey = string.Empty;

        [JsonProperty("state")]
        public string State = string.Empty;

        [JsonProperty("allowed_ips")]
        public string[] AllowedIps = new string[0];

        [JsonProperty("endpoints")]
        public TelioEndpoint[] Endpoints = new TelioEndpoint[0];

        [JsonProperty("hostname")]
        public string Hostname = string.Empty;
    }
}
