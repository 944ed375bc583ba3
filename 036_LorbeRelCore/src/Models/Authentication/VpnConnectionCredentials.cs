/*
 * Bundles a username, a SecureString password and a list of VpnCredentials for a VPN connection;
 * the two account values pass Guard checks first.
 */
using System.Collections.Generic;
using System.Security;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;

namespace LorbeRel.Core.Models.Authentication
{
    public sealed class VpnConnectionCredentials
    {
        public VpnConnectionCredentials(string username, SecureString password, List<VpnCredentials> vpnCredentials = null)
        {
            Guard.NotEmpty(username, nameof(username));
            Guard.NotNull(password, nameof(password));

            Username = username;
            Password = password;
            // A null argument becomes a new empty list, so callers can enumerate VpnCredentials
            // without a null check.
            VpnCredentials = vpnCredentials ?? new List<VpnCredentials>();
        }

        public string Username { get; }
        public SecureString Password { get; }
        public List<VpnCredentials> VpnCredentials { get; }
    }
}
