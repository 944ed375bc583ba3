/*
 * JSON contract holding a single integer count field.
 */
using Newtonsoft.Json;

namespace LorbeRel.Core.Models.Servers.Contracts
{
    public class ServersCount
    {
        [JsonProperty("count")]
        public int Count { get; set; }
    }
}
