using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.Settings.ReferAFriend;

/// <summary>
/// User-journey marker published when the refer-a-friend link could not be fetched; carries the
/// fetch error.
/// </summary>
public sealed class ReferAFriendTroubleshooterShown : IUserJourneyEvent
{
    public ReferAFriendTroubleshooterShown()
    {
    }

    public ReferAFriendTroubleshooterShown(string error)
    {
        Error = error;
    }

    public string Error { get; }
}
