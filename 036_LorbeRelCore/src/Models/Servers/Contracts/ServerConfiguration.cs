/*
 * JSON contract whose Interface and Peer objects use their own property names, via nameof, as JSON
 * keys.
 */
using Newtonsoft.Json;

namespace LorbeRel.Core.Models.Servers.Contracts
{
    public class ServerConfiguration
    {
        [JsonProperty(nameof(Interface))]
        public ServerInterface Interface { get; set; }

        [JsonProperty(nameof(Peer))]
        public ServerPeer Peer { get; set; }
    }
}
