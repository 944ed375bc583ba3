/*
 * Initialises the analytics client through IDebuggerInit with a fixed database path and the
 * current IsProd option, and tears it down on disposal. Init and Update share one path. It returns
 * early when the client is already initialised or disposal has started, and it passes the disposal
 * token into the init call. Dispose cancels that token before flushing and deinitialising the
 * client.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLiaLight.Interfaces;
using ThreatProtection.Contracts;
using ThreatProtectionService.Core.Interfaces.Analytics;

namespace ThreatProtectionService.Infrastructure.Decorators;

public class AnalyticsSettings : IAnalyticsSettings, IDisposable
{
    private readonly CancellationTokenSource _disposal = new();
    private readonly CancellationToken _disposalToken;
    private readonly IDebuggerInit _debuggerInit;
    private readonly ILogger<AnalyticsSettings> _log;
    private readonly IOptionsMonitor<ThreatProtectionSettings> _settings;
    /// <summary>
    /// Set only after a Success result; any other result leaves it false, so a later Update tries
    /// again.
    /// </summary>
    private bool _isAnalyticsInitiated;

    public AnalyticsSettings(
        IDebuggerInit debuggerInit,
        ILogger<AnalyticsSettings> log,
        IOptionsMonitor<ThreatProtectionSettings> settings)
    {
        _debuggerInit = debuggerInit;
        _log = log;
        _settings = settings;
        // The token is kept in a field so it can still be checked after the source itself is
        // disposed in Dispose.
        _disposalToken = _disposal.Token;
    }

    public void Dispose()
    {
        // Cancelling first signals the token already passed to _debuggerInit.Init and makes later
        // Update calls return early before the client is flushed and deinitialised.
        _disposal.Cancel();
        _disposal.Dispose();

        _debuggerInit.FlushChanges();
        _debuggerInit.DeInit();
        _isAnalyticsInitiated = false;
    }

    public async Task Init()
    {
        await Update();
    }

    public async Task Update()
    {
        if (_isAnalyticsInitiated)
        {
            _log.LogInformation("Threat protection FendaTo client is already initialized");
            return;
        }

        if (_disposalToken.IsCancellationRequested)
        {
            _log.LogInformation("Threat protection FendaTo client init skipped, because the service is shutting down");
            return;
        }

        var isFendaToInit = await _debuggerInit.Init(
            Core.Common.Consts.AnalyticsDatabasePath,
            _settings.CurrentValue.IsProd,
            _disposalToken);

        if (isFendaToInit == BridaLiaAnalyticsResult.Success)
        {
            _log.LogInformation("Threat protection FendaTo client: Init returned [{Result}]", isFendaToInit);
            _isAnalyticsInitiated = true;
        }
        else if (_disposalToken.IsCancellationRequested)
        {
            _log.LogInformation("Threat protection FendaTo client init stopped waiting, because the service is shutting down");
        }
        else if (isFendaToInit != BridaLiaAnalyticsResult.ResetTimeoutExceeded)
        {
            // A ResetTimeoutExceeded result is not logged as an error but, like every non-Success
            // result, leaves the client uninitialised for a later retry.
            _log.LogError("Threat protection FendaTo client init failed: {Result}", isFendaToInit);
        }
    }
}
