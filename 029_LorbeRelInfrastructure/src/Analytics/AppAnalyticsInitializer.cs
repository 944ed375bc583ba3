/*
 * Brings up the analytics client in the background before startup and keeps user-related analytics
 * context in step with login changes. OnBeforeStartup queues one job on the analytics thread. That
 * job initializes the client with bounded retries, then initializes all context sources, then
 * applies context for a user who was already logged in. If the client never initializes, the later
 * steps are skipped. OnUserChanged sets or clears the client's user and device context and then
 * refreshes the per-source contexts. All work is queued through the task factory and not awaited,
 * and failures are logged as error reports instead of being thrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using LorbeRel.Core.Contracts.Interfaces.Parallel;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Parallel;
using LorbeRel.Core.Errors;
using LorbeRel.Infrastructure.FendaTo;
using LorbeRel.Core.Interfaces.Startup;
using IBeforeStartup = LorbeRel.Core.Contracts.Interfaces.Startup.IBeforeStartup;

namespace LorbeRel.Infrastructure.Analytics;

public class AppAnalyticsInitializer : IBeforeStartup, IOnUserChange
{
    /// <summary>
    /// Each Init call gets its own 10-second cancellation window, measured by the injected
    /// TimeProvider, so the limit starts fresh on every retry.
    /// </summary>
    private static readonly TimeSpan _initTimeout = TimeSpan.FromSeconds(10);

    private readonly ILogger<AppAnalyticsInitializer> _logger;

    private readonly IAppAnalyticsContextInitializer _contextInitializer;
    private readonly ITaskFactory _taskFactory;
    private readonly IBridaLiaFendaToClient _vpnAnalyticsClient;
    private readonly ICurrentUser _currentUser;
    private readonly TimeProvider _timeProvider;

    public AppAnalyticsInitializer(
        IAppAnalyticsContextInitializer contextInitializer,
        ITaskFactory taskFactory,
        IBridaLiaFendaToClient vpnAnalyticsClient,
        ICurrentUser currentUser,
        TimeProvider timeProvider,
        ILogger<AppAnalyticsInitializer> logger)
    {
        _logger = logger;
        _contextInitializer = contextInitializer;
        _taskFactory = taskFactory;
        _vpnAnalyticsClient = vpnAnalyticsClient;
        _currentUser = currentUser;
        _timeProvider = timeProvider;
    }

    public Task OnBeforeStartup()
    {
        // Returns an already completed task, so startup does not wait for analytics to come up.
        return Initialize();
    }

    public async Task OnUserChanged(User user, CancellationToken token)
    {
        // A logged-in user gets user and device context; otherwise dip fields and user context are
        // cleared. Either way the per-source refresh follows with the same login flag.
        if (user.IsLoggedIn())
        {
            // Awaiting here only waits for the work to be queued, not for the client calls to
            // finish.
            await SetUserAndDeviceContext(user).ConfigureAwait(false);
        }
        else
        {
            await ClearUserContext().ConfigureAwait(false);
        }

        await RefreshUserContexts(user.IsLoggedIn()).ConfigureAwait(false);
    }

    private Task Initialize()
    {
        // Order inside the job matters: context sources are initialized only after the client
        // reports success, and the already-logged-in user is handled last so the enrichers exist
        // by then.
        _taskFactory
            .Run(
                async () =>
                {
                    if (!await InitializeFendatoClient().ConfigureAwait(false))
                    {
                        return;
                    }

                    await InitializeAnalyticsContext().ConfigureAwait(false);
                    await ApplyContextForAlreadyLoggedInUser().ConfigureAwait(false);
                }, BackgroundThreadType.AnalyticsThread)
            .SafeIgnore(_logger);
        // The job's task goes to SafeIgnore rather than being returned, so its outcome never
        // reaches the startup caller.
        return Task.CompletedTask;
    }

    /// <summary>
    /// Attempts to initialize the Fendato client, retrying transient failures.
    /// Returns false if initialization ultimately
    /// fails; analytics will remain unavailable for the current session.
    /// </summary>
    private async Task<bool> InitializeFendatoClient()
    {
        // attempt counts failures so far and indexes FendaToInitRetry.Delays. With three delays,
        // Init runs at most four times: failures at attempts 0, 1 and 2 wait Delays[0], [1] and
        // [2], and a failure at attempt 3 equals Delays.Count and ends the loop. An empty Delays
        // list allows a single try.
        var attempt = 0;
        while (true)
        {
            BridaLiaAnalyticsResult result;
            // The source is disposed as soon as Init returns, so its timer does not outlive the
            // attempt.
            using (var timeout = new CancellationTokenSource(_initTimeout, _timeProvider))
            {
                result = await _vpnAnalyticsClient.Init(timeout.Token).ConfigureAwait(false);
            }

            if (result == BridaLiaAnalyticsResult.Success)
            {
                _logger.LogInformation(
                    "Fendato initialization succeeded on attempt {Attempt}",
                    attempt + 1);
                return true;
            }

            var noRetryAttempt = FendaToInitRetry.Delays.Count;
            // A permanent result ends the loop on the first failure, with no delay.
            if (IsPermanent(result) || attempt == noRetryAttempt)
            {
                // The exception carries the attempt count, the result and the client's
                // LastInitError. It is stamped and then logged as an error report, not thrown.
                var exception = new FendaToInitializationException(
                    $"Fendato initialization failed (result: {result}), " +
                    $"analytics is unavailable for this session",
                    attempt + 1,
                    result,
                    _vpnAnalyticsClient.LastInitError).StampStackTrace();

                _logger.LogErrorReport(
                    exception,
                    "Fendato initialization failed after {Attempts} attempts with {Result}, " +
                    "analytics is unavailable for this session",
                    attempt + 1,
                    result);

                return false;
            }

            _logger.LogWarning(
                "Fendato initialization attempt {Attempts} returned {Result}, retrying in {Delay}",
                attempt + 1,
                result,
                FendaToInitRetry.Delays[attempt]);

            // Waiting through the TimeProvider makes the delay follow the same clock as the
            // timeout.
            await Task.Delay(FendaToInitRetry.Delays[attempt], _timeProvider)
                .ConfigureAwait(false);
            attempt++;
        }
    }

    /// <summary>
    /// Only these two results skip retrying; every other non-success result is retried until the
    /// delays run out.
    /// </summary>
    private static bool IsPermanent(BridaLiaAnalyticsResult result) =>
        result == BridaLiaAnalyticsResult.StorageCreationFailed
        || result == BridaLiaAnalyticsResult.GenericError;

    /// <summary>
    /// Initializes all analytics contexts. Each failing context source is
    /// reported separately.
    /// </summary>
    private async Task InitializeAnalyticsContext()
    {
        _logger.LogInformation("Starting analytics context initialization");

        var failures = await _contextInitializer.Initialize().ConfigureAwait(false);
        // An empty failure list logs nothing between the start and done messages; each failure is
        // logged with its own source name.
        foreach (var failure in failures)
        {
            _logger.LogErrorReport(failure, "Analytics context initialization failed for {AnalyticsSource}", failure.SourceName);
        }

        _logger.LogInformation("Analytics context initialization done");
    }

    // InitializeAnalyticsContext runs asynchronously after the app is already running. If the user logged in before that finished, the
    // login event reaches the initializer while its enrichers are still empty. Apply the current context explicitly to cover that window.
    private Task ApplyContextForAlreadyLoggedInUser()
    {
        if (!_currentUser.IsLoggedIn())
        {
            return Task.CompletedTask;
        }

        // Reuses the login path with CancellationToken.None, so the context is set the same way a
        // login event would set it.
        return OnUserChanged(_currentUser.User, CancellationToken.None);
    }

#pragma warning disable CA1200
    [Obsolete("Transitional: user and device context setting should move into the unified IAnalyticsContext orchestration and this method removed. (WVPN-27930)")]
    private Task SetUserAndDeviceContext(User user)
    {
        _taskFactory
            .Run(
                () =>
                {
                    try
                    {
                        // User context is set before device context. If SetUserContext throws,
                        // SetDeviceContext is skipped and one error report covers both.
                        _vpnAnalyticsClient.SetUserContext(user);
                        _vpnAnalyticsClient.SetDeviceContext();
                    }
                    catch (Exception ex)
                    {
                        var exception = new FendaToException(
                                "Error while updating context for Fendato.", ex)
                            .StampStackTrace();
                        _logger.LogErrorReport(
                            exception, "Error while updating context for Fendato.");
                    }
                }, BackgroundThreadType.AnalyticsThread)
            .SafeIgnore(_logger);
        return Task.CompletedTask;
    }

    [Obsolete("Transitional: user context clearing should move into the unified IAnalyticsContext orchestration and this method removed. (WVPN-27930)")]
    private Task ClearUserContext()
    {
        _taskFactory
            .Run(
                () =>
                {
                    try
                    {
                        // Dip fields are cleared before the user context. A throw in either is
                        // wrapped, stamped and logged, and never rethrown.
                        _vpnAnalyticsClient.ClearDipFields();
                        _vpnAnalyticsClient.ClearUserContext();
                    }
                    catch (Exception ex)
                    {
                        var exception = new FendaToException(
                                "Error while clearing user context for Fendato.", ex)
                            .StampStackTrace();
                        _logger.LogErrorReport(
                            exception, "Error while clearing user context for Fendato.");
                    }
                }, BackgroundThreadType.AnalyticsThread)
            .SafeIgnore(_logger);
        return Task.CompletedTask;
    }
#pragma warning restore CA1200

    // Updates all analytics contexts for the user state change. Per-context failures come back as a report, each source isolated.
    private Task RefreshUserContexts(bool isLoggedIn)
    {
        _taskFactory
            .Run(
                async () =>
                {
                    _logger.LogInformation(isLoggedIn
                        ? "Setting user analytics context"
                        : "Clearing user analytics context");

                    // Only the login flag is passed on; the User object itself is not forwarded to
                    // the context sources.
                    var failures = await _contextInitializer.OnUserChanged(isLoggedIn).ConfigureAwait(false);
                    foreach (var failure in failures)
                    {
                        _logger.LogErrorReport(failure, isLoggedIn
                            ? "Setting user analytics context failed for {AnalyticsSource}"
                            : "Clearing user analytics context failed for {AnalyticsSource}",
                            failure.SourceName);
                    }
                }, BackgroundThreadType.AnalyticsThread)
            .SafeIgnore(_logger);
        return Task.CompletedTask;
    }
}
