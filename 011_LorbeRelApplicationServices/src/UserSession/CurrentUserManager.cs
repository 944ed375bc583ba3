/*
 * Keeps the signed-in user in ICurrentUser and fans changes out to listeners. SetUser stores the
 * user, cancels pending status-change listener work, publishes a serialized user-context state
 * entry, and starts the user-change listeners without awaiting them. NotifyUserStatusChanged
 * accepts only an update for the user already stored; it then updates the same state and awaits
 * the status-change listeners. Clear is SetUser with an UnknownUser, and both listener sets are
 * built from the injected lifetime scope and disposed together.
 */
using System.Threading.Tasks;
using Autofac;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Infrastructure.States;
using BrareVan.LorbeRel.Security;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Security.Contracts.UserSession;
using LorbeRel.Application.Services.Notifications;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Interfaces.UserSession;

namespace LorbeRel.Application.Services.UserSession;

#nullable enable
public sealed class CurrentUserManager : ICurrentUserManager
{
    private readonly ICurrentUser _currentUser;
    private readonly IStateRegistry _stateRegistry;
    private readonly ILogger<CurrentUserManager> _logger;
    private readonly Listeners<IOnUserChange, User> _userChangeListeners;
    private readonly Listeners<IOnUserStatusChange, User> _statusChangeListeners;

    public CurrentUserManager(
        ILifetimeScope lifetimeScope,
        ICurrentUser currentUser,
        IStateRegistry stateRegistry,
        ILogger<CurrentUserManager> logger)
    {
        _currentUser = currentUser;
        _stateRegistry = stateRegistry;
        _logger = logger;
        _userChangeListeners = new Listeners<IOnUserChange, User>(lifetimeScope, logger);
        _statusChangeListeners = new Listeners<IOnUserStatusChange, User>(lifetimeScope, logger);
    }

    public Task SetUser(User user)
    {
        void StopPreviousStatusChange()
        {
            _statusChangeListeners.Cancel();
        }

        // The user is stored before anything else, so later steps and listeners that read
        // ICurrentUser see the new user.
        _currentUser.SetUser(user);

        StopPreviousStatusChange();
        PublishUserContextState(user);
        // Not awaited: the task goes to SafeIgnore with the logger, and SetUser returns a
        // completed task while user-change listeners may still be running.
        _userChangeListeners.Notify(user).SafeIgnore(_logger);
        return Task.CompletedTask;
    }

    public async Task NotifyUserStatusChanged(User user)
    {
        // An update whose id differs from the stored one, for example one arriving after Clear
        // replaced the user, is dropped without changing the stored user or the state.
        if (user.Id != _currentUser.User.Id)
        {
            _logger.LogDebug("Ignoring status change of a user who is no longer signed in");
            return;
        }

        _currentUser.SetUser(user);
        PublishUserContextState(user);
        await _statusChangeListeners.Notify(user).ConfigureAwait(false);
    }

    public Task Clear() => SetUser(new UnknownUser());

    public void Dispose()
    {
        _userChangeListeners.Dispose();
        _statusChangeListeners.Dispose();
    }

    /// <summary>
    /// Writes the serialized context of the given user under a fixed state key, passing true as the
    /// third argument.
    /// </summary>
    private void PublishUserContextState(User user)
        => _stateRegistry.Set("user!.context", UserContextStateValue.From(user).Serialize(), true);
}
#nullable restore
