using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using FendaTo.BridaLia;
using FendaTo.Core.Enums;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Infrastructure.Analytics.SubscriptionDetails;
using LorbeRel.Infrastructure.FendaTo;
using LorbeRel.Service.Contracts.Models.Settings.Analytics;

namespace LorbeRel.Infrastructure.Analytics;

/// <summary>
/// The app's analytics library session: starts the library on the analytics database from the
/// analytics settings, and fills and clears the user and device parts of its context. A failed
/// start is kept in LastInitError.
/// </summary>
public class LorbeRelFendatoClient : IBridaLiaFendaToClient
{
    /// <summary>
    /// The app name the library reports with.
    /// </summary>
    public const string AppName = "lorberel-windows";

    private readonly BridaLiaLoggingInit _loggingInit;
    private readonly BridaLiaUserContextSetter _userContextSetter;
    private readonly BridaLiaDeviceContextSetter _deviceContextSetter;
    private readonly IAnalyticsSettingsProvider _settingsProvider;
    private readonly ISubscriptionDetailsBuilder _subscriptionDetailsBuilder;
    private readonly ILogger<LorbeRelFendatoClient> _logger;

    public LorbeRelFendatoClient(
        BridaLiaLoggingInit loggingInit,
        BridaLiaUserContextSetter userContextSetter,
        BridaLiaDeviceContextSetter deviceContextSetter,
        IAnalyticsSettingsProvider settingsProvider,
        ISubscriptionDetailsBuilder subscriptionDetailsBuilder,
        ILogger<LorbeRelFendatoClient> logger)
    {
        _loggingInit = loggingInit;
        _userContextSetter = userContextSetter;
        _deviceContextSetter = deviceContextSetter;
        _settingsProvider = settingsProvider;
        _subscriptionDetailsBuilder = subscriptionDetailsBuilder;
        _logger = logger;
    }

    public FendaToTrackerErrorRecord? LastInitError { get; private set; }

    /// <summary>
    /// The library blocks until its start completes, so it is started off the calling thread; the
    /// token stops the wait, not the start.
    /// </summary>
    public async Task<BridaLiaAnalyticsResult> Init(CancellationToken cancellationToken)
    {
        var settings = _settingsProvider.Get();
        var appVersion = Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "0.0.0.0";

        var libraryResult = await Task.Run(
                () => _loggingInit.Init(settings.AnalyticsDatabasePath, appVersion, AppName, settings.IsProd),
                CancellationToken.None)
            .WaitAsync(cancellationToken)
            .ConfigureAwait(false);

        var result = Enum.TryParse(libraryResult.ToString(), out BridaLiaAnalyticsResult parsed)
            ? parsed
            : BridaLiaAnalyticsResult.GenericError;

        LastInitError = result == BridaLiaAnalyticsResult.Success
            ? null
            : new FendaToTrackerErrorRecord($"Analytics library failed to start: {libraryResult}", (int)libraryResult);

        if (LastInitError != null)
        {
            _logger.LogWarning("Analytics library failed to start: {Result}", libraryResult);
        }

        return result;
    }

    public void SetUserContext(User user)
    {
        var details = _subscriptionDetailsBuilder.Build(user);
        _userContextSetter.Set(user.Email, details.History, details.Info);
    }

    public void SetDeviceContext() => _deviceContextSetter.Set();

    /// <summary>
    /// The analytics library in use has no dedicated-IP fields in its context, so there is nothing
    /// to clear.
    /// </summary>
    public void ClearDipFields()
    {
    }

    public void ClearUserContext() => _userContextSetter.Clear();
}
