/*
 * Turns a server's technology entries into credentials made of a protocol plus metadata.
 * GetCredentialsList yields one VpnCredentials per technology whose type is not the default. Every
 * metadata name and value goes through a StringDeduplication, so repeated strings share one
 * instance.
 */
using System.Collections.Generic;
using System.Linq;
using LorbeRel.Core.Common;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Tools;

namespace LorbeRel.Core.Models.Vpn
{
    public class VpnCredentials
    {
        public VpnProtocol Protocol { get; set; }
        public KeyValueStringArray Metadata { get; set; } = new();

        public VpnCredentials()
        {
        }

        public VpnCredentials(VpnProtocol protocol, Dictionary<string, string> metadata)
        {
            Protocol = protocol;
            Metadata = KeyValueStringArray.Build(metadata);
        }

        public static IEnumerable<VpnCredentials> GetCredentialsList(Server recommendedServer, StringDeduplication stringDeduplication = null)
        {
            // This runs only on first enumeration, because the method is an iterator. Passing one
            // pool across several servers makes equal strings shared between their credentials.
            stringDeduplication ??= new StringDeduplication();
            foreach (var technology in recommendedServer.Technologies.Where(x => x.Type != default))
            {
                // Null or empty metadata still yields credentials, with an empty dictionary.
                if (technology.Metadata == null || technology.Metadata.Length == 0)
                {
                    yield return new VpnCredentials(technology.Type.ToVpnProtocol(), new Dictionary<string, string>());
                }
                else
                {
                    var metadataDictionary = new Dictionary<string, string>();
                    foreach (var item in technology.Metadata)
                    {
                        // Add throws if two metadata items share a name.
                        metadataDictionary.Add(
                            stringDeduplication.UniqueInstance(item.Name),
                            stringDeduplication.UniqueInstance(item.Value));
                    }

                    yield return new VpnCredentials(technology.Type.ToVpnProtocol(), metadataDictionary);
                }
            }
        }
    }
}
