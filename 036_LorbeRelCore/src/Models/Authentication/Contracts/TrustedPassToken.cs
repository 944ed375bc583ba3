/*
 * JSON contract that pairs a token with its owner id, both kept as strings.
 */
using Newtonsoft.Json;

namespace LorbeRel.Core.Models.Authentication.Contracts
{
    public class TrustedPassToken
    {
        [JsonProperty("owner_id")]
        public string OwnerId { get; set; }

        [JsonProperty("token")]
        public string Token { get; set; }
    }
}
