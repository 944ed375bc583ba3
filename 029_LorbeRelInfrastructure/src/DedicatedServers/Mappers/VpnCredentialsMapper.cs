/*
 * Builds the VPN credentials for a dedicated server connection.
 */
using System.Collections.Generic;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Infrastructure.DedicatedServers.Mappers;

internal static class VpnCredentialsMapper
{
    /// <summary>
    /// The private_key entry holds the fixed text device_private_key, while public_key carries the
    /// server key given by the caller.
    /// </summary>
    public static VpnCredentials MapForDedicatedServer(string serverPublicKey)
    {
        return new VpnCredentials(
            VpnProtocol.DEDICATED_SERVER,
            new Dictionary<string, string>
            {
                {
                    "private_key", "device_private_key"
                },
                {
                    "public_key", serverPublicKey
                }
            });
    }
}
