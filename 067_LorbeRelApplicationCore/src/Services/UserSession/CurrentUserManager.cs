/*
 * Switches the current user by running OnUserChangedExecutor inside a fresh child lifetime scope,
 * then raises a notification with how long the switch took in milliseconds. Clear follows the same
 * path with an UnknownUser. All SetUser calls share one cancellation source, which is replaced at
 * the start of each call.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.UserSession;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Notifications.Resiliency;
using LorbeRel.Shared;
using LorbeRel.Startup.Executors.UserSession;

namespace LorbeRel.Application.Core.Services.UserSession;

public class CurrentUserManager : ICurrentUserManager
{
    private readonly ILifetimeScope _lifetimeScope;
    private readonly IMessagingBus _messagingBus;
    private CancellationTokenSource _cancellationTokenSource = new();

    public CurrentUserManager(
        ILifetimeScope lifetimeScope,
        IMessagingBus messagingBus)
    {
        _lifetimeScope = lifetimeScope;
        _messagingBus = messagingBus;
    }

    public async Task SetUser(User user)
    {
        // Cancels the token held by any executor still running for an earlier user, then swaps in
        // a new source for this call.
        CancelCurrent();
        var sw = Stopwatch.StartNew();

        await Notify(user);

        sw.Stop();
        _messagingBus.RaiseEvent(new UserChangedEventProcessingDurationNotification((int)sw.ElapsedMilliseconds)).SafeIgnore();
    }

    public Task Clear()
    {
        return SetUser(new UnknownUser());
    }

    private async Task Notify(User user)
    {
        await using var scope = _lifetimeScope.BeginLifetimeScope();
        await scope.Resolve<OnUserChangedExecutor>().Execute(user, _cancellationTokenSource.Token);
    }

    private void CancelCurrent()
    {
        _cancellationTokenSource.Cancel();
        _cancellationTokenSource.Dispose();
        _cancellationTokenSource = new CancellationTokenSource();
    }
}
