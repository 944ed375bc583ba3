/*
 * Keeps a cached flag saying whether the current data consent allows analytics, and
 * CanSendUsageData returns that flag. The constructor sets it from the consent service, and after
 * initialization each ConsentChanged event overwrites it. Whenever the service status becomes
 * Running, the consent is queried again and the flag is overwritten. A failed query is logged and
 * leaves the previous value in place, and Dispose removes the event subscription.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Security.Contracts.DataConsent;
using DataConsent = BrareVan.LorbeRel.Security.Contracts.DataConsent.DataConsent;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Resiliency;
using ServiceStatus = LorbeRel.Core.Contracts.Models.Resiliency.ServiceStatus;

namespace LorbeRel.Infrastructure.Settings;

public class ConsentStatusProvider : IConsentStatusProvider, IDisposable, IAfterInit, IOnServiceStatusChange
{
    private readonly IEventTarget _events;
    private readonly IQuery _query;
    private readonly ILogger<ConsentStatusProvider> _logger;
    private bool _canSendUsageData;

    public ConsentStatusProvider(
        IDataConsentService dataConsentService,
        IEventTarget events,
        IQuery query,
        ILogger<ConsentStatusProvider> logger)
    {
        _events = events;
        _query = query;
        _logger = logger;
        _canSendUsageData = AllowsUsageData(dataConsentService.Consent);
    }

    public bool CanSendUsageData()
    {
        return _canSendUsageData;
    }

    public Task OnAfterInit()
    {
        _events.Subscribe<ConsentChanged>(HandleConsentChange);
        return Task.CompletedTask;
    }

    public async Task OnServiceStatusChanged(
        ServiceStatusChangedArguments status,
        CancellationToken cancellationToken)
    {
        // Only a switch to Running triggers a fresh query; any other status leaves the flag
        // unchanged.
        if (status.Status != ServiceStatus.Running)
        {
            return;
        }

        try
        {
            var consentStatus = await _query.Query<GetDataConsent, DataConsentResponse>(
                new GetDataConsent(),
                cancellationToken: cancellationToken)
                .ConfigureAwait(false);

            _canSendUsageData = AllowsUsageData(consentStatus.Consent);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Could not query data consent from the service");
        }
    }

    private Task HandleConsentChange(ConsentChanged changeEvent, CancellationToken ct)
    {
        _canSendUsageData = AllowsUsageData(changeEvent.Consent);
        return Task.CompletedTask;
    }

    /// <summary>
    /// The constructor, the event handler and the status query all decide through this method, so
    /// analytics consent is the one rule for usage data.
    /// </summary>
    private static bool AllowsUsageData(DataConsent consent)
    {
        return consent.AllowsAnalytics();
    }

    public void Dispose()
    {
        // Removes the same handler method that OnAfterInit subscribed.
        _events.Unsubscribe<ConsentChanged>(HandleConsentChange);
    }
}
