/*
 * Sign-in data made of a username, a SecureString password and a list of VPN credentials. It is
 * validated at construction and read-only afterwards.
 */
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;
using System.Collections.Generic;
using System.Security;

namespace LorbeRel.Core.Models.Authentication
{
    public sealed class Credentials
    {
        public Credentials(string username, SecureString password, List<VpnCredentials> vpnCredentials = default)
        {
            // Guard checks run before any assignment, so an invalid argument stops construction.
            Guard.NotEmpty(username, nameof(username));
            Guard.NotNull(password, nameof(password));

            Username = username;
            Password = password;
            // An omitted or null list becomes an empty list, so VpnCredentials is never null.
            VpnCredentials = vpnCredentials ?? new List<VpnCredentials>();
        }

        public string Username { get; }

        public SecureString Password { get;}

        public List<VpnCredentials> VpnCredentials { get; }
    }
}
