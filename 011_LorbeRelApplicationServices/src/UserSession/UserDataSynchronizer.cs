/*
 * Keeps the signed-in user's data current by re-fetching it periodically and on request. As an
 * IOnUserChange listener, it starts a persisted periodic task when a logged-in user appears and
 * stops the task on sign-out. Each run, and each UserServiceUpdateRequested event, calls
 * TryAuthenticate. That method runs the deprecation check, fetches a renewal token and then the
 * current user, and passes the user to ICurrentUserManager.NotifyUserStatusChanged only when its
 * status differs from the stored one.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Messages.Settings;
using BrareVan.LorbeRel.Security;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Security.Contracts.UserSession;
using LorbeRel.Core.Interfaces.Deprecation;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Interfaces.UserSession;
using LorbeRel.Core.PeriodicTasks;

namespace LorbeRel.Application.Services.UserSession;

#nullable enable
public sealed class UserDataSynchronizer : IUserDataSynchronizer, IOnUserChange, IEventHandler<UserServiceUpdateRequested>
{
    /// <summary>
    /// Constant id given to CreatePersistedPeriodicTask; changing it gives the persisted task a
    /// different identity.
    /// </summary>
    private static readonly Guid _jobId = new("2713CB49-75D8-40BA-BFD6-FE6F0EFF79EF");

    private readonly IUserDataRetriever _userDataRetriever;
    private readonly IAppDeprecationService _appDeprecationService;
    private readonly ICurrentUser _currentUser;
    private readonly ICurrentUserManager _currentUserManager;
    private readonly IUserTokenProvider _userTokenProvider;
    private readonly IPeriodicTask _periodicTask;
    /// <summary>
    /// Set when the task is started for a logged-in user and cleared on sign-out, so repeated
    /// logged-in notifications do not start it twice.
    /// </summary>
    private bool _taskStarted;

    public UserDataSynchronizer(
        IUserDataRetriever userDataRetriever,
        IPeriodicTaskFactory periodicTaskFactory,
        IAppDeprecationService appDeprecationService,
        ICurrentUser currentUser,
        ICurrentUserManager currentUserManager,
        IUserTokenProvider userTokenProvider)
    {
        _userDataRetriever = userDataRetriever;
        _appDeprecationService = appDeprecationService;
        _currentUser = currentUser;
        _currentUserManager = currentUserManager;
        _userTokenProvider = userTokenProvider;
        // The inner task has a one-hour period and is wrapped in a persisted task keyed by _jobId,
        // with a 24-hour span as the third argument.
        _periodicTask = periodicTaskFactory.CreatePersistedPeriodicTask(
            _jobId,
            periodicTaskFactory.Create(TimeSpan.FromHours(1)),
            TimeSpan.FromHours(24));
    }

    public Task OnUserChanged(User user, CancellationToken cancellationToken)
    {
        // Trace: logged-in user A starts the task; a switch to logged-in user B finds _taskStarted
        // true and leaves the task running; an unknown user stops it and resets the flag.
        if (user.IsLoggedIn() && !_taskStarted)
        {
            _taskStarted = true;
            _periodicTask.Start(async ct => await TryAuthenticate(ct), false);
        }
        else if (!user.IsLoggedIn())
        {
            _taskStarted = false;
            _periodicTask.Stop();
        }

        return Task.CompletedTask;
    }

    public Task Handle(UserServiceUpdateRequested notification, CancellationToken cancellationToken)
        => TryAuthenticate(cancellationToken);

    public async Task<bool> TryAuthenticate(CancellationToken ct = default)
    {
        await _appDeprecationService.DeprecationCheck();
        // Without a renewal token, the method reports failure before fetching any user data.
        if (!await _userTokenProvider.TryFetchRenewalToken())
        {
            return false;
        }

        var authResult = await _userDataRetriever.GetCurrentUser(ct);

        // No notification goes out when no user came back or the status is unchanged, but the
        // result still mirrors authResult.Success.
        if (authResult.User is null || _currentUser.IsStatusEqual(authResult.User))
        {
            return authResult.Success;
        }

        // NotifyUserStatusChanged drops this user itself if the signed-in user changed while the
        // fetch was running.
        await _currentUserManager.NotifyUserStatusChanged(authResult.User);

        return authResult.Success;
    }

    public void Dispose() => _periodicTask.Dispose();
}
#nullable restore
