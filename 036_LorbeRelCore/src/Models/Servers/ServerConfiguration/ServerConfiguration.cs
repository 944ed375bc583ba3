/*
 * Holds the same seven values as the JSON contract's Interface and Peer sections, flattened into
 * one class without JSON attributes.
 */
namespace LorbeRel.Core.Models.Servers.ServerConfiguration
{
    public class ServerConfiguration
    {
        public string PrivateKey { get; set; }

        public string Address { get; set; }

        public string Dns { get; set; }

        public string PublicKey { get; set; }

        public string AllowedIps { get; set; }

        public string Endpoint { get; set; }

        public int PersistentKeepAlive { get; set; }
    }
}
