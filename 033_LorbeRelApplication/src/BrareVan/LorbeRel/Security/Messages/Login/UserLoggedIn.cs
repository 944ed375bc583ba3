using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Security.Messages.Login;

/// <summary>
/// A user signed in.
/// </summary>
public sealed class UserLoggedIn : IEvent
{
    public UserLoggedIn(User user)
    {
        User = user;
    }

    public User User { get; }
}
