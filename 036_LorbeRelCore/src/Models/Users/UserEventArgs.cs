/*
 * Event arguments that carry an authentication User; the constructor runs Guard.NotNull on the
 * user before storing it.
 */
using System;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Shared;

namespace LorbeRel.Core.Models.Users
{
    public sealed class UserEventArgs : EventArgs
    {
        public User User { get; }

        public UserEventArgs(User user)
        {
            Guard.NotNull(user, nameof(user));
            User = user;
        }
    }
}
