using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Melranex.Communication.Pipes.PubSub;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace BrareVan.LorbeRel.Security.Contracts.DataConsent;

/// <summary>
/// The user's data consent as the service holds it: asked for when created (and again after init)
/// and kept current by the service's ConsentChanged events. Until the service has answered,
/// analytics are not allowed.
/// </summary>
public class DataConsentService : IDataConsentService, IConsentReader, IAfterInit, IDisposable
{
    private readonly IEventTarget _events;
    private readonly IQuery _query;
    private readonly ILogger<DataConsentService> _logger;
    private volatile DataConsent _consent = new(false);

    public DataConsentService(IEventTarget events, IQuery query, ILogger<DataConsentService> logger)
    {
        _events = events;
        _query = query;
        _logger = logger;
        _events.Subscribe<ConsentChanged>(HandleConsentChange);
        _ = Refresh();
    }

    public DataConsent Consent => _consent;

    public Task OnAfterInit() => Refresh();

    private async Task Refresh()
    {
        try
        {
            var response = await _query.Query<GetDataConsent, DataConsentResponse>(new GetDataConsent()).ConfigureAwait(false);
            _consent = response.Consent;
        }
        catch (Exception e) when (e is not OutOfMemoryException)
        {
            // The last known consent stays in place; ConsentChanged brings the next value.
            _logger.LogError(e, "Could not query data consent from the service");
        }
    }

    public void Dispose()
    {
        _events.Unsubscribe<ConsentChanged>(HandleConsentChange);
    }

    private Task HandleConsentChange(ConsentChanged changeEvent, CancellationToken ct)
    {
        _consent = changeEvent.Consent;
        return Task.CompletedTask;
    }
}
