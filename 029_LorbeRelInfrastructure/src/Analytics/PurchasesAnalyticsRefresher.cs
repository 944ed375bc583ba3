/*
 * Refreshes the analytics user context with the user's purchases each time a logged-in user
 * becomes current. OnUserChanged starts the work in the background and returns at once.
 * UpdateAnalyticsContext then gets purchases through GetPurchases, which asks the provider again
 * until it stops requesting a retry or the next wait would pass a five-minute budget. Results are
 * dropped if they are empty or if the current user changed during the wait.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Purchases;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Security.Contracts.UserData;
using LorbeRel.Core.Contracts.Interfaces.Parallel;
using LorbeRel.Core.Contracts.Models.Parallel;
using LorbeRel.Core.Interfaces.Startup;

namespace LorbeRel.Infrastructure.Analytics;

public class PurchasesAnalyticsRefresher : IOnUserChange
{
    private readonly IUserPurchasesProvider _userPurchasesProvider;
    private readonly IBridaLiaFendaToClient _vpnAnalyticsClient;
    private readonly ICurrentUser _currentUser;
    private readonly TimeProvider _timeProvider;
    private readonly ITaskFactory _taskFactory;
    private readonly ILogger<PurchasesAnalyticsRefresher> _logger;

    /// <summary>
    /// This budget is measured from the first purchases request, and a retry is scheduled only if
    /// its wait ends within it.
    /// </summary>
    private static readonly TimeSpan _purchasesTimeout = TimeSpan.FromMinutes(5);

    public PurchasesAnalyticsRefresher(
        IUserPurchasesProvider userPurchasesProvider,
        IBridaLiaFendaToClient vpnAnalyticsClient,
        ICurrentUser currentUser,
        TimeProvider timeProvider,
        ITaskFactory taskFactory,
        ILogger<PurchasesAnalyticsRefresher> logger)
    {
        _userPurchasesProvider = userPurchasesProvider;
        _vpnAnalyticsClient = vpnAnalyticsClient;
        _currentUser = currentUser;
        _timeProvider = timeProvider;
        _taskFactory = taskFactory;
        _logger = logger;
    }

    public Task OnUserChanged(User user, CancellationToken ct)
    {
        if (user.IsLoggedIn())
        {
            // The task is not awaited, so the user-change handler returns without waiting for
            // purchases to arrive.
            _taskFactory.Run(() => UpdateAnalyticsContext(user, ct), BackgroundThreadType.LongRunning, ct)
                .SafeIgnore(_logger);
        }

        return Task.CompletedTask;
    }

    private async Task UpdateAnalyticsContext(User user, CancellationToken ct)
    {
        try
        {
            var purchases = await GetPurchases(ct).ConfigureAwait(false);
            // The wait can last minutes, and comparing Uuids keeps a previous user's purchases
            // from being attached after a switch.
            if (purchases.Length == 0 || _currentUser.User.Uuid != user.Uuid)
            {
                return;
            }

            _taskFactory.Run(() => _vpnAnalyticsClient.SetUserContext(user.WithPurchases(purchases)), BackgroundThreadType.LongRunning, ct)
                .SafeIgnore(_logger);
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested)
        {
            // Only cancellation of this token is caught here, and any other exception leaves this
            // method.
            _logger.LogInformation("Stopped waiting for user purchases because the user changed");
        }
    }

    private async Task<Purchase[]> GetPurchases(CancellationToken ct)
    {
        var started = _timeProvider.GetUtcNow();
        var deadline = started + _purchasesTimeout;

        var result = await _userPurchasesProvider.GetUserPurchases(ct).ConfigureAwait(false);
        // Example with a RetryAfter of 2 minutes each time: at minute 0 the wait would end at 2
        // (≤5), so it waits. At about 2 it would end at 4, so it waits again. At about 4 it would
        // end at 6, past the deadline, so the loop stops.
        while (result.ShouldRetry && _timeProvider.GetUtcNow() + result.RetryAfter <= deadline)
        {
            _logger.LogInformation("User purchases analytics are not ready, waiting {Wait} before retrying", result.RetryAfter);
            // Delaying through the injected TimeProvider makes the wait follow that clock, and the
            // token can end it early.
            await Task.Delay(result.RetryAfter, _timeProvider, ct).ConfigureAwait(false);
            result = await _userPurchasesProvider.GetUserPurchases(ct).ConfigureAwait(false);
        }

        // If a retry is still requested here, the next wait would have run past the deadline.
        if (result.ShouldRetry)
        {
            _logger.LogWarning(
                "User purchases were still not ready after {Elapsed} and the server asked to wait another {RetryAfter}, which runs past the {Timeout} limit",
                _timeProvider.GetUtcNow() - started,
                result.RetryAfter,
                _purchasesTimeout);
        }

        return result.Purchases;
    }
}
