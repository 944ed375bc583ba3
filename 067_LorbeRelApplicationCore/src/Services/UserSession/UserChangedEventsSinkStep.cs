using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Application.Core.Services.UserSession;

/// <summary>
/// Hands each user the current user manager sets (sign-in at start, login, logout, status changes)
/// to the older IListenUserChanged listeners through UserChangedEventsSink, so CurrentUser and the
/// screens that still listen that way see the same user as ICurrentUser. The sink cancels an older
/// pass when a newer user arrives, so a user that also reached the sink from the onboarding or the
/// periodic synchronizer is delivered once more rather than twice at the same time.
/// </summary>
public sealed class UserChangedEventsSinkStep : IOnUserChange
{
    private readonly UserChangedEventsSink _userChangedEventsSink;

    public UserChangedEventsSinkStep(UserChangedEventsSink userChangedEventsSink)
    {
        _userChangedEventsSink = userChangedEventsSink;
    }

    public Task OnUserChanged(User user, CancellationToken cancellationToken) => _userChangedEventsSink.NotifyAllAsync(user);
}
