using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Authentication;

namespace BrareVan.LorbeRel.Security.Contracts.Messages;

#nullable enable
/// <summary>
/// Published by UserChangedNotifier whenever the current user changes; User may be null.
/// </summary>
public sealed class UserStatusChanged : IEvent
{
    public UserStatusChanged(User? user)
    {
        User = user;
    }

    public User? User { get; }
}
#nullable disable
