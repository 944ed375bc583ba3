/*
 * Bridges gRPC calls to the analytics worker and the analytics client. SetOptInService gathers the
 * endpoint URL and two feature-config values, then starts the worker against the analytics
 * database path, then initializes the client. ToggleEventSend changes event sending on the running
 * worker. The user-context and location calls pass straight through to the client. Callers get
 * booleans rather than WorkerResult values.
 */
using Melranex.Communication.Ipc.Annotations;
using System.Threading.Tasks;
using FendaTo.Core.Models;
using FendaTo.Worker;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Settings.Analytics;
using LorbeRel.Service.Analytics;
using LorbeRel.ServiceProxy.FendaTo;

namespace LorbeRel.Service.FendaToWorker;

/// <summary>
/// Grpc service that exposes fendaTo worker
/// </summary>
public sealed class FendaToWorkerGrpc : IFendaToGrpc, IGrpcService<IFendaToGrpc>
{
    private readonly AnalyticsClient _analyticsClient;

    private readonly IAnalyticsServiceSettingsProvider _analyticsServiceSettingsProvider;
    private readonly ISharedFeatureConfig _sharedFeatureConfig;
    private readonly IWorkerStarter _service;
    private readonly IServiceRemoteConfigSettings _serviceRemoteSettings;

    public FendaToWorkerGrpc(IWorkerStarter service,
        IServiceRemoteConfigSettings serviceRemoteConfigSettings,
        IAnalyticsServiceSettingsProvider analyticsServiceSettingsProvider,
        ISharedFeatureConfig sharedFeatureConfig,
        AnalyticsClient analyticsClient
    )
    {
        _service = service;
        _serviceRemoteSettings = serviceRemoteConfigSettings;
        _analyticsServiceSettingsProvider = analyticsServiceSettingsProvider;
        _analyticsClient = analyticsClient;
        _sharedFeatureConfig = sharedFeatureConfig;
    }

    /// <inheritdoc />
    public async Task<bool> SetOptInService(bool sendEvents)
    {
        var applyticsEndpointUrl = await _serviceRemoteSettings.GetApplyticsUrl();
        var fendatoWorkerBatchSize =
            await _sharedFeatureConfig.FendatoWorkerBatchSize().ConfigureAwait(false);
        var fendatoWorkerDataCompression =
            await _sharedFeatureConfig.FendatoWorkerDataCompression().ConfigureAwait(false);

        // The worker receives, in order: the database path, the URL, the caller's sendEvents flag,
        // the fixed values 500 and 10000, and the two feature-config values.
        var startResult = _service.StartWorker(_analyticsServiceSettingsProvider.AnalyticsServiceDatabasePath,
            applyticsEndpointUrl, sendEvents, 500u, 10000u, fendatoWorkerBatchSize, fendatoWorkerDataCompression);

        // The client is initialized after StartWorker whatever its result. It is therefore
        // initialized even when the worker failed to start or was already running.
        _analyticsClient.InitializeClient();

        // WorkerAlreadyStarted counts as success, so a repeated opt-in returns true. Any other
        // result, such as a failed start, returns false.
        return await Task.FromResult(startResult is WorkerResult.Success or WorkerResult.WorkerAlreadyStarted);
    }

    /// <inheritdoc />
    public async Task<bool> ToggleEventSend(bool doSentEvents)
    {
        var setSendResult = _service.SetSendEvents(doSentEvents);
        // Unlike opt-in, only Success returns true here, and every other WorkerResult gives false.
        return await Task.FromResult(setSendResult == WorkerResult.Success);
    }

    /// <inheritdoc />
    public Task<bool> SetUserContext(string userEmail, string subscriptionHistory, SubscriptionInfo subscriptionInfo)
    {
        // Always reports true, because the client call returns nothing to check; only an exception
        // thrown from it would reach the caller.
        _analyticsClient.SetUserContext(userEmail, subscriptionHistory, subscriptionInfo);
        return Task.FromResult(true);
    }

    /// <inheritdoc />
    public Task<bool> SetLocation(string city, string countryCode, string region)
    {
        _analyticsClient.SetLocation(city, countryCode, region);
        return Task.FromResult(true);
    }
}
