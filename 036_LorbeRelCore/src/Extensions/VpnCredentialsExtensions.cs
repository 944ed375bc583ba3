/*
 * Merges the current user's VPN credential metadata for one protocol into a credentials list and
 * returns that list, creating it when null. The list's entry for the protocol is found or
 * recreated first. Non-blank values from the user's data then overwrite matching keys in that
 * entry's metadata or add new ones.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using LorbeRel.Core.Models.Users;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Extensions
{
    public static class VpnCredentialsExtensions
    {
        [SuppressMessage("NDepend", "ND1605:AssignmentInConditionalExpression", Justification = "Skip check.")]
        public static List<VpnCredentials> AddCredentials(this List<VpnCredentials> credentials, VpnProtocol protocol, CurrentUser currentUser)
        {
            if (credentials == null)
            {
                credentials = new List<VpnCredentials>();
            }

            // SingleOrDefault throws InvalidOperationException if the list holds more than one
            // entry for the protocol.
            KeyValueStringArray currentCredentialsMetadata = credentials?.SingleOrDefault(x => x.Protocol == protocol)?.Metadata;
            // An empty existing entry is replaced by a new empty entry for the same protocol.
            if (currentCredentialsMetadata == null || !currentCredentialsMetadata.Any())
            {
                credentials.RemoveAll(x => x.Protocol == protocol);
                currentCredentialsMetadata = KeyValueStringArray.Build(new Dictionary<string, string>());
                credentials.Add(new VpnCredentials(protocol, currentCredentialsMetadata));
            }

            KeyValueStringArray newCredentialsMetadata =
                currentUser.User().VpnCredentials?.VpnCredentials?.FirstOrDefault(x => x.Protocol == protocol)?.Metadata;

            // With no user metadata for the protocol, the list is returned with that protocol's
            // entry present, possibly empty.
            if (newCredentialsMetadata == null || !newCredentialsMetadata.Any())
            {
                return credentials;
            }

            // Blank values are skipped, so they never erase stored ones. Example: stored {a:1,
            // b:2} and user {b:3, c:" ", d:4} give {a:1, b:3, d:4}.
            foreach ((string key, string value) item in newCredentialsMetadata)
            {
                if (string.IsNullOrWhiteSpace(item.value))
                {
                    continue;
                }

                if (currentCredentialsMetadata.ContainsKey(item.key))
                {
                    currentCredentialsMetadata[item.key] = item.value;
                }
                else
                {
                    currentCredentialsMetadata.Add(item.key, item.value);
                }
            }

            return credentials;
        }
    }
}
