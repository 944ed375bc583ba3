/*
 * Runs each analytics context source one at a time and collects failures instead of throwing.
 * Initialize first awaits every initializer and then has every app context writer set the shared
 * app context. OnUserChanged calls each user context's login or logout hook. Every call goes
 * through Run, which turns an exception into an AnalyticsContextException named after the source's
 * type, so one failing source does not stop the rest. SetUserAndDeviceContext passes the user and
 * device straight to the analytics client and always completes at once.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BridaLia.Package.Interfaces;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Infrastructure.Analytics.ContextInitializers;

namespace LorbeRel.Infrastructure.Analytics;

/// <summary>
/// Runs every analytics context source: the initializers and the context writers on Initialize, the
/// user-dependent ones on sign-in and sign-out. A source that throws is returned as one failure and
/// the sources after it still run.
/// </summary>
public class AppAnalyticsContextInitializer : IAppAnalyticsContextInitializer
{
    private readonly IEnumerable<IAnalyticsContextInitializer> _initializers;
    private readonly IEnumerable<IAnalyticsContext> _contexts;
    private readonly IEnumerable<IUserAnalyticsContext> _userContexts;
    private readonly IBridaLiaContext _appContext;
    private readonly IBridaLiaFendaToClient _analyticsClient;

    public AppAnalyticsContextInitializer(
        IEnumerable<IAnalyticsContextInitializer> initializers,
        IEnumerable<IAnalyticsContext> contexts,
        IEnumerable<IUserAnalyticsContext> userContexts,
        IBridaLiaContext appContext,
        IBridaLiaFendaToClient analyticsClient)
    {
        _initializers = initializers;
        _contexts = contexts;
        _userContexts = userContexts;
        _appContext = appContext;
        _analyticsClient = analyticsClient;
    }

    public async Task<IReadOnlyList<AnalyticsContextException>> Initialize()
    {
        var failures = new List<AnalyticsContextException>();

        // Initializers all finish before any context writer runs, and each is awaited before the
        // next one starts.
        foreach (var initializer in _initializers)
        {
            await Run(initializer, initializer.Initialize, failures).ConfigureAwait(false);
        }

        foreach (var context in _contexts)
        {
            await Run(context, () => context.Set(_appContext), failures).ConfigureAwait(false);
        }

        // An empty list means every source completed without throwing.
        return failures;
    }

    public async Task<IReadOnlyList<AnalyticsContextException>> OnUserChanged(bool isLoggedIn)
    {
        var failures = new List<AnalyticsContextException>();

        foreach (var userContext in _userContexts)
        {
            // isLoggedIn picks the hook for every source alike, and each hook receives the same
            // app context object.
            await Run(
                    userContext,
                    () => isLoggedIn ? userContext.OnLogin(_appContext) : userContext.OnLogout(_appContext),
                    failures)
                .ConfigureAwait(false);
        }

        return failures;
    }

    public Task SetUserAndDeviceContext(User user)
    {
        _analyticsClient.SetUserContext(user);
        _analyticsClient.SetDeviceContext();
        return Task.CompletedTask;
    }

    private static async Task Run(object source, Func<Task> action, List<AnalyticsContextException> failures)
    {
        try
        {
            await action().ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // Only the runtime type's short name labels the failure, so two sources of the same
            // class give identical labels.
            failures.Add(new AnalyticsContextException(source.GetType().Name, ex));
        }
    }
}
