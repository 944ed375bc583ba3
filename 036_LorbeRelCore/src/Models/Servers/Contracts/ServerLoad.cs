/*
 * JSON contract pairing an integer server id with an integer load.
 */
using Newtonsoft.Json;

namespace LorbeRel.Core.Models.Servers.Contracts
{
    public class ServerLoad
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("load")]
        public int Load { get; set; }
    }
}
