/*
 * Keeps a periodic status check running only while a user is logged in. On login it creates a task
 * that calls UpdateUserProductStatus with a 30-minute starting interval, and on logout it stops
 * and discards that task. Each UserProductsUpdated event then resets the interval to the reported
 * ExpiresIn, so later checks follow the provider's expiry. The _periodicTask field is the state
 * these paths share.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using LorbeRel.Core.Interfaces.Messaging;
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.PeriodicTasks;

namespace LorbeRel.Application.Services.UserProducts;

public class UserProductStatusInitiator : IOnUserChange, IEventHandler<UserProductsUpdated>, IDisposable
{
    private readonly IUserProductStatusChecker _userProductStatusChecker;
    private readonly IPeriodicTaskFactory _periodicTaskFactory;
    private readonly ILogger<UserProductStatusInitiator> _logger;
    /// <summary>
    /// Null when no user is logged in or after Dispose.
    /// </summary>
    private IPeriodicTask? _periodicTask;

    private static TimeSpan ProductsStatusInitialExpiration => TimeSpan.FromMinutes(30);

    public UserProductStatusInitiator(
        IUserProductStatusChecker userProductStatusChecker,
        IPeriodicTaskFactory periodicTaskFactory,
        ILogger<UserProductStatusInitiator> logger)
    {
        _userProductStatusChecker = userProductStatusChecker;
        _periodicTaskFactory = periodicTaskFactory;
        _logger = logger;
    }

    private void StartPeriodicJob()
    {
        // Tearing down first means repeated login notifications replace the old task instead of
        // leaving two running.
        Dispose();
        _periodicTask = _periodicTaskFactory.Create(ProductsStatusInitialExpiration);
        _periodicTask.Start(_userProductStatusChecker.UpdateUserProductStatus, true);
    }

    public Task Handle(UserProductsUpdated notification, CancellationToken cancellationToken)
    {
        _logger.LogDebug(
            "Setting new interval({Interval}) for periodic task({Task})",
            notification.UserProductStatus.ExpiresIn,
            _periodicTask?.ToString());

        // An event arriving after logout finds no task and is ignored.
        _periodicTask?.SetInterval(notification.UserProductStatus.ExpiresIn);

        return Task.CompletedTask;
    }

    /// <summary>
    /// Repeated calls do nothing after the first, because the field is set to null.
    /// </summary>
    public void Dispose()
    {
        _periodicTask?.Stop();
        _periodicTask?.Dispose();
        _periodicTask = null;
    }

    public Task OnUserChanged(User user, CancellationToken cancellationToken)
    {
        if (user.IsLoggedIn())
        {
            StartPeriodicJob();
        }
        else
        {
            Dispose();
        }

        return Task.CompletedTask;
    }
}
