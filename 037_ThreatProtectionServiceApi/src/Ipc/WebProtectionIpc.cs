/*
 * Exposes the web protection service over IPC by registering one handler per command or query
 * message type with the injected command and query targets. Each handler logs the request,
 * forwards its fields to the IWebProtection instance and returns the result or a completed task.
 * On failure a handler logs the exception, tags it and rethrows it unchanged. Handlers are
 * registered in the constructor and removed in Dispose, so the two lists must stay in step.
 */
using Microsoft.Extensions.Logging;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.FendaTo.Core.Interfaces;
using ThreatProtectionService.Core.Interfaces.WebMonitor;
using ThreatProtectionService.Core.Models.WebMonitor;
using ThreatProtectionService.Domain.Services.WebProtection.Exceptions;
using ThreatProtectionService.Infrastructure.Extensions;
using TPWebProtection = ThreatProtection.Contracts.WebProtection;
using TPWebMonitor = ThreatProtection.Contracts.WebMonitor;

namespace ThreatProtectionService.Api.Ipc;

/// <summary>
/// Holds no state of its own beyond the injected services. The constructor registers eleven command
/// handlers and eight query handlers, and Dispose removes exactly those nineteen.
/// </summary>
public class WebProtectionIpc : IDisposable
{
    private readonly IQueryTarget _queryTarget;
    private readonly ILogger<WebProtectionIpc> _logger;
    /// <summary>
    /// Target of every handler. Each command or query is translated into one call on this object.
    /// </summary>
    private readonly IWebProtection _webProtection;
    private readonly ICommandTarget _commandTarget;
    /// <summary>
    /// Used only by Start, to report a canceled start. No other failure path sends an analytics
    /// event.
    /// </summary>
    private readonly IDeveloperAnalytics _developerAnalytics;

    public WebProtectionIpc(
        ILogger<WebProtectionIpc> logger,
        IWebProtection webProtection,
        ICommandTarget commandTarget,
        IQueryTarget queryTarget,
        IDeveloperAnalytics developerAnalytics)
    {
        _queryTarget = queryTarget;
        _logger = logger;
        _webProtection = webProtection;
        _commandTarget = commandTarget;
        _developerAnalytics = developerAnalytics;

        // The generic argument picks which incoming message type reaches which handler. Dispose
        // mirrors this list one for one, so a new command needs an Add here and a matching Remove
        // there with the same type argument.
        _commandTarget.Add<TPWebProtection.WebProtectionCommands.WebProtectionStart>(Start);
        _commandTarget.Add<TPWebProtection.WebProtectionCommands.WebProtectionStop>(Stop);
        _commandTarget.Add<TPWebProtection.WebProtectionCommands.SetCategoryEnabled>(SetCategoryEnable);
        _commandTarget.Add<TPWebProtection.WebProtectionCommands.WebProtectionClearHistory>(ClearHistory);
        _commandTarget.Add<TPWebProtection.WebProtectionCommands.WebProtectionSetFeatureConfig>(SetFeatureConfig);
        _commandTarget.Add<TPWebProtection.WebProtectionCommands.SetLanguage>(SetLanguage);
        _commandTarget.Add<TPWebProtection.WebProtectionCommands.SetMultipleCategoriesReferrerUrlFilter>(HandleMultipleCategoriesReferrerUrlFilter);
        _commandTarget.Add<TPWebProtection.WebProtectionCommands.SetMultipleCategoriesReferrerFilter>(HandleMultipleCategoriesReferrerFilter);
        _commandTarget.Add<TPWebProtection.WebProtectionCommands.ClearCategoriesStats>(ClearCategoriesStats);
        _commandTarget.Add<TPWebProtection.WebProtectionCommands.SetAllCategoriesReferrerUrlFilter>(HandleAllCategoriesReferrerUrlFilter);
        _commandTarget.Add<TPWebProtection.WebProtectionCommands.ClearStatsByCategories>(ClearStatsByCategories);

        // Query registrations carry both the request type and the result type. The Remove calls in
        // Dispose repeat both arguments, so changing a result type here means changing it there as
        // well.
        _queryTarget.Add<
            TPWebProtection.WebProtectionCommands.GetWebProtectionState,
            bool>(QueryState);
        _queryTarget.Add<
            TPWebProtection.WebProtectionCommands.GetReferrers,
            TPWebMonitor.Referrer[]>(QueryReferrers);
        _queryTarget.Add<
            TPWebProtection.WebProtectionCommands.GetReferrersLimited,
            TPWebMonitor.Referrer[]>(QueryReferrersLimited);
        _queryTarget.Add<
            TPWebProtection.WebProtectionCommands.GetReferrerInfo,
            ReferrerInfo[]>(QueryReferrerInfo);
        _queryTarget.Add<
            TPWebProtection.WebProtectionCommands.GetWebProtectionCategories,
            TPWebMonitor.WebCategory[]>(QueryCategories);
        _queryTarget.Add<
            TPWebProtection.WebProtectionCommands.GetLibmanglerVersion,
            string>(QueryLibmanglerVersion);
        _queryTarget.Add<
            TPWebProtection.WebProtectionCommands.GetWebProtectionDailySummary,
            TPWebProtection.WebProtectionDailySummary[]>(GetDailySummary);
        _queryTarget.Add<
            TPWebProtection.WebProtectionCommands.WebStatsHaveChanged,
            bool>(QueryStatsHaveChanged);
    }

    /// <summary>
    /// Start is the only handler that passes the cancellation token on to the web protection call.
    /// The others ignore it.
    /// </summary>
    private async Task Start(
        TPWebProtection.WebProtectionCommands.WebProtectionStart command,
        CancellationToken ct)
    {
        // The canceled-start catch comes first, so that exception takes its own path. It gets a
        // reason, an analytics event and a plain error log, and it skips LogErrorReport and
        // WithNgReason.
        try
        {
            _logger.LogDebug("Command to start web protection...");
            await _webProtection.Start(command.AccessToken, ct);
        }
        catch (WebProtectionStartCanceledException wpException)
        {
            // The reason is attached before the analytics call and the log call, so both of them
            // receive the already-tagged exception object.
            wpException.WithReason("Start Canceled");
            _developerAnalytics.SendExceptionEvent("Web protection start canceled", wpException);
            _logger.LogError(wpException, "Web protection start canceled");
            // A bare throw rethrows the same exception with its original stack trace, so the IPC
            // caller sees the cancellation rather than a wrapped error.
            throw;
        }
        catch (Exception e)
        {
            // Every other handler in this class repeats this pattern: log the report, tag the
            // exception with WithNgReason, then rethrow the same object with a bare throw.
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    private async Task Stop(
        TPWebProtection.WebProtectionCommands.WebProtectionStop command,
        CancellationToken ct)
    {
        try
        {
            _logger.LogDebug("Command to stop web protection...");
            // The command carries nothing that Stop uses, and the token is not passed on, so a
            // stop cannot be canceled from this side.
            await _webProtection.Stop();
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    /// <summary>
    /// Unlike the other handlers, this one has no try/catch. An exception from IsStarted reaches
    /// the caller without being logged or tagged.
    /// </summary>
    private Task<bool> QueryState(
        TPWebProtection.WebProtectionCommands.GetWebProtectionState request,
        CancellationToken ct)
    {
        _logger.LogDebug("Querying state for Web protection...");
        return Task.FromResult(_webProtection.IsStarted);
    }

    /// <summary>
    /// The work is synchronous and wrapped in Task.FromResult. An exception therefore escapes from
    /// the call itself, not as a faulted task.
    /// </summary>
    private Task<TPWebMonitor.Referrer[]> QueryReferrers(
        TPWebProtection.WebProtectionCommands.GetReferrers request,
        CancellationToken ct)
    {
        try
        {
            _logger.LogDebug("Querying referrers list...");
            // ToArray runs inside the try. The sequence is materialised here, so any exception
            // raised while it is enumerated is also logged and tagged before being rethrown.
            return Task.FromResult(_webProtection.GetReferrers(
                    request.StartDate,
                    request.Categories)
                .ToArray());
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    private Task<TPWebMonitor.Referrer[]> QueryReferrersLimited(
        TPWebProtection.WebProtectionCommands.GetReferrersLimited request,
        CancellationToken ct)
    {
        try
        {
            // The string.Join runs inside the try, so a failure while formatting the categories is
            // handled like any other. For example, categories "a" and "b" log as "a,b", and the
            // start date is written in round-trip "o" format.
            _logger.LogDebug(
                "Querying referrers list (limited): take={Take}, since={Since:o}, categories={Categories}",
                request.Take,
                request.StartDate,
                string.Join(",", request.Categories));

            // Take is passed straight through with no range check at this layer. Any limit on it
            // is enforced by GetReferrersLimited.
            return Task.FromResult(_webProtection.GetReferrersLimited(
                    request.StartDate,
                    request.Take,
                    request.Categories)
                .ToArray());
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    private Task<bool> QueryStatsHaveChanged(TPWebProtection.WebProtectionCommands.WebStatsHaveChanged request, CancellationToken ct)
    {
        try
        {
            _logger.LogDebug("Querying StatsHaveChanged for categories {Categories}", string.Join(",", request.Categories));

            // Returns only the boolean from StatsHaveChanged for the given categories. The handler
            // does not record or reset anything itself.
            return Task.FromResult(_webProtection.StatsHaveChanged(request.Categories));
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    private Task<ReferrerInfo[]> QueryReferrerInfo(
        TPWebProtection.WebProtectionCommands.GetReferrerInfo request,
        CancellationToken ct)
    {
        try
        {
            _logger.LogDebug("Querying referrer info...");
            // Logs at both debug and information level. The information entry joins the categories
            // with ", ", unlike the "," separator used by the limited referrer query.
            _logger.LogInformation(
                "Returning details for {Categories} Referrer '{ReferrerId}'",
                string.Join(", ", request.Categories),
                request.ReferrerId);
            // The array from GetReferrerInfo is returned as is, with no ToArray copy as in the
            // referrer list queries.
            return Task.FromResult(_webProtection.GetReferrerInfo(
                    request.ReferrerId,
                    request.StartDate,
                    request.Categories));
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    private Task<TPWebMonitor.WebCategory[]> QueryCategories(
        TPWebProtection.WebProtectionCommands.GetWebProtectionCategories request,
        CancellationToken ct)
    {
        try
        {
            _logger.LogDebug("Querying categories for Web protection...");

            return Task.FromResult(_webProtection.GetCategories());
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    private Task SetCategoryEnable(
        TPWebProtection.WebProtectionCommands.SetCategoryEnabled command,
        CancellationToken ct)
    {
        try
        {
            _logger.LogDebug("Command to set category enabled...");
            _logger.LogInformation("Changing category '{CategoryId}' enabled state to {Enabled}", command.CategoryId, command.Enabled);

            // The call is synchronous, so the completed task below is returned only after
            // SetCategoryEnable has finished. Any exception it throws takes the catch path.
            _webProtection.SetCategoryEnable(command.CategoryId, command.Enabled);
            return Task.CompletedTask;
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    private Task ClearHistory(
        TPWebProtection.WebProtectionCommands.WebProtectionClearHistory command,
        CancellationToken ct)
    {
        try
        {
            _logger.LogDebug("Command to clear web protection history...");
            // The information log states that both stats and filters are reset. That work happens
            // entirely inside ClearHistory.
            _logger.LogInformation("Clearing all stats and defaulting all filters");

            _webProtection.ClearHistory();
            return Task.CompletedTask;
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    private Task SetFeatureConfig(
        TPWebProtection.WebProtectionCommands.WebProtectionSetFeatureConfig command,
        CancellationToken ct)
    {
        try
        {
            // Unlike the other commands, this one logs at information level only, and the config
            // value itself is not logged.
            _logger.LogInformation("Setting feature config...");
            _webProtection.SetFeatureConfig(command.Config);
            return Task.CompletedTask;
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    private Task SetLanguage(
        TPWebProtection.WebProtectionCommands.SetLanguage command,
        CancellationToken ct)
    {
        try
        {
            _logger.LogDebug("Command to set language...");
            _logger.LogInformation("Setting language: {Language}", command.Language);
            _webProtection.SetLanguage(command.Language);
            return Task.CompletedTask;
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    /// <summary>
    /// The only query handler that awaits. Exceptions from the awaited LibraryVersion task are
    /// raised inside the try and tagged like synchronous ones.
    /// </summary>
    private async Task<string> QueryLibmanglerVersion(
        TPWebProtection.WebProtectionCommands.GetLibmanglerVersion request,
        CancellationToken ct)
    {
        try
        {
            _logger.LogDebug("Query LibMangler version...");
            return await _webProtection.LibraryVersion();
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    private Task HandleMultipleCategoriesReferrerUrlFilter(
        TPWebProtection.WebProtectionCommands.SetMultipleCategoriesReferrerUrlFilter command,
        CancellationToken ct)
    {
        try
        {
            _logger.LogDebug("Command to set multiple categories referrers url filter...");
            // All four fields from the command are logged before the change, so the log shows the
            // requested filter state even if the call below throws.
            _logger.LogInformation("Changing referrers url filter for category: '{categories}'. Referrer '{ReferrerId}' URL '{UrlId}'. Enabled : {Enabled}",
                string.Join(',', command.Categories),
                command.ReferrerId,
                command.UrlId,
                command.Enabled);

            // ReferrerId, UrlId, Categories and Enabled are forwarded unchanged. Resolving them
            // into one filter entry per category is left to the web protection object.
            _webProtection.SetMultipleCategoriesReferrerUrlFilter(command.ReferrerId,
                command.UrlId,
                command.Categories,
                command.Enabled);

            return Task.CompletedTask;
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    private Task HandleMultipleCategoriesReferrerFilter(
        TPWebProtection.WebProtectionCommands.SetMultipleCategoriesReferrerFilter command,
        CancellationToken ct)
    {
        try
        {
            _logger.LogDebug("Command to set multiple categories referrers filter...");
            _logger.LogInformation("Changing multiple referrers filter for category: '{categories}'. Referrer '{ReferrerId}'. Enabled : {Enabled}",
                string.Join(',', command.Categories),
                command.ReferrerId,
                command.Enabled);

            // Same as the URL variant but without a URL id, so the change targets the referrer as
            // a whole within each listed category.
            _webProtection.SetMultipleCategoriesReferrerFilter(command.ReferrerId,
                command.Categories,
                command.Enabled);
            return Task.CompletedTask;
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    private Task ClearCategoriesStats(
        TPWebProtection.WebProtectionCommands.ClearCategoriesStats command,
        CancellationToken ct)
    {
        try
        {
            _logger.LogDebug("Command to clear categories stats...");
            _logger.LogInformation("Clearing categories stats for category: '{categories}'. Referrer '{ReferrerId}'.",
                string.Join(',', command.Categories),
                command.ReferrerId);

            // Clears stats for one referrer across the given categories. ClearStatsByCategories
            // below takes only categories and no referrer.
            _webProtection.ClearCategoriesStats(command.ReferrerId, command.Categories);

            return Task.CompletedTask;
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    private Task HandleAllCategoriesReferrerUrlFilter(TPWebProtection.WebProtectionCommands.SetAllCategoriesReferrerUrlFilter command, CancellationToken ct)
    {
        try
        {
            _logger.LogDebug("Command to set all categories referrers url filter...");
            _logger.LogInformation("Setting referrer all urls for category: '{categories}'. Referrer '{ReferrerId}'. Enabled : {Enabled}",
                string.Join(',', command.Categories),
                command.ReferrerId,
                command.Enabled);

            // The command has no URL id. The Enabled flag is forwarded for the referrer and
            // categories, and expanding it to every URL is done by
            // SetAllCategoriesReferrerUrlFilter.
            _webProtection.SetAllCategoriesReferrerUrlFilter(command.ReferrerId,
                command.Categories,
                command.Enabled);

            return Task.CompletedTask;
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    private Task ClearStatsByCategories(
        TPWebProtection.WebProtectionCommands.ClearStatsByCategories command,
        CancellationToken ct)
    {
        try
        {
            // The debug text matches ClearCategoriesStats, so the information line below is what
            // tells the two handlers apart in logs.
            _logger.LogDebug("Command to clear categories stats...");
            _logger.LogInformation("Clearing advanced browsing protection stats for following categories : {categories}", string.Join(", ", command.Categories));

            _webProtection.ClearStatsByCategories(command.Categories);

            return Task.CompletedTask;
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    private Task<TPWebProtection.WebProtectionDailySummary[]> GetDailySummary(TPWebProtection.WebProtectionCommands.GetWebProtectionDailySummary arg, CancellationToken ct)
    {
        try
        {
            _logger.LogDebug("Querying WebProtection daily summaries");
            // From and To are passed through unchanged. Their order and range are not checked
            // here.
            return Task.FromResult(_webProtection.GetDailySummaries(arg.From, arg.To));
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            e.WithNgReason();
            throw;
        }
    }

    /// <summary>
    /// Only unregisters the handlers. It does not stop web protection or dispose any injected
    /// service.
    /// </summary>
    public void Dispose()
    {
        // The command removals follow the same order and type arguments as the Add calls in the
        // constructor.
        _commandTarget.Remove<TPWebProtection.WebProtectionCommands.WebProtectionStart>();
        _commandTarget.Remove<TPWebProtection.WebProtectionCommands.WebProtectionStop>();
        _commandTarget.Remove<TPWebProtection.WebProtectionCommands.SetCategoryEnabled>();
        _commandTarget.Remove<TPWebProtection.WebProtectionCommands.WebProtectionClearHistory>();
        _commandTarget.Remove<TPWebProtection.WebProtectionCommands.WebProtectionSetFeatureConfig>();
        _commandTarget.Remove<TPWebProtection.WebProtectionCommands.SetLanguage>();
        _commandTarget.Remove<TPWebProtection.WebProtectionCommands.SetMultipleCategoriesReferrerUrlFilter>();
        _commandTarget.Remove<TPWebProtection.WebProtectionCommands.SetMultipleCategoriesReferrerFilter>();
        _commandTarget.Remove<TPWebProtection.WebProtectionCommands.ClearCategoriesStats>();
        _commandTarget.Remove<TPWebProtection.WebProtectionCommands.SetAllCategoriesReferrerUrlFilter>();
        _commandTarget.Remove<TPWebProtection.WebProtectionCommands.ClearStatsByCategories>();

        // Query removals must name the same result type used at registration, for example bool for
        // GetWebProtectionState.
        _queryTarget.Remove<TPWebProtection.WebProtectionCommands.GetWebProtectionState, bool>();
        _queryTarget.Remove<TPWebProtection.WebProtectionCommands.GetReferrers, TPWebMonitor.Referrer[]>();
        _queryTarget.Remove<TPWebProtection.WebProtectionCommands.GetReferrersLimited, TPWebMonitor.Referrer[]>();
        _queryTarget.Remove<TPWebProtection.WebProtectionCommands.GetReferrerInfo, ReferrerInfo[]>();
        _queryTarget.Remove<TPWebProtection.WebProtectionCommands.GetWebProtectionCategories, TPWebMonitor.WebCategory[]>();
        _queryTarget.Remove<TPWebProtection.WebProtectionCommands.GetLibmanglerVersion, string>();
        _queryTarget.Remove<TPWebProtection.WebProtectionCommands.GetWebProtectionDailySummary, TPWebProtection.WebProtectionDailySummary[]>();
        _queryTarget.Remove<TPWebProtection.WebProtectionCommands.WebStatsHaveChanged, bool>();
    }
}
