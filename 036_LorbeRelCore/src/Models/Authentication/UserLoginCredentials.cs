/*
 * Pairs a username with a SecureString password for login; the constructor checks username with
 * Guard.NotEmpty and password with Guard.NotNull before storing either.
 */
using System.Security;
using LorbeRel.Shared;

namespace LorbeRel.Core.Models.Authentication
{
    public sealed class UserLoginCredentials
    {
        public UserLoginCredentials(string username, SecureString password)
        {
            Guard.NotEmpty(username, nameof(username));
            Guard.NotNull(password, nameof(password));

            this.Username = username;
            this.Password = password;
        }

        public string Username { get; }
        public SecureString Password { get; }
    }
}
