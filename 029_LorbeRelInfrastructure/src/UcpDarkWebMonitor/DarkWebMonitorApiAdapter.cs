/*
 * Adapts the dark web monitor API client to domain results. A summary is mapped to the domain
 * model only when its email block is present, and both subscription calls are reduced to booleans.
 */
using LorbeRel.Core.Interfaces.UcpDarkWebMonitor;
using LorbeRel.Core.Models.UcpDarkWebMonitor;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Extensions;

namespace LorbeRel.Infrastructure.UcpDarkWebMonitor;

public class DarkWebMonitorApiAdapter : IDarkWebMonitorApiAdapter
{
    private readonly IUcpDarkWebMonitorApiClient _api;
    private readonly ILogger<DarkWebMonitorApiAdapter> _logger;

    public DarkWebMonitorApiAdapter(IUcpDarkWebMonitorApiClient api, ILogger<DarkWebMonitorApiAdapter> logger)
    {
        _api = api;
        _logger = logger;
    }

    /// <summary>
    /// Fetches the user's subscription summary and converts it to a domain summary.
    /// </summary>
    public async Task<DarkWebMonitorSummary?> FetchSubscriptionSummary()
    {
        var summary = await _api.GetSubscriptionSummary().ConfigureAwait(false);

        // A null response, null subscriptions or null email each log the same error and yield null
        // instead of being mapped.
        if(summary?.Subscriptions?.Email == null)
        {
            _logger.LogError("DarkWebMonitorSummary fetch received invalid email block.");
            return null;
        }

        return summary.ToDarkWebMonitorSummary();
    }
    
    /// <summary>
    /// True when the API returned any subscription contract, whatever its contents.
    /// </summary>
    public async Task<bool> CreatePrimarySubscription() =>
        await _api.TryCreatePrimarySubscription().ConfigureAwait(false) is not null;
    
    public async Task<bool> TryEnableSubscriptions() => await _api.TryEnableSubscriptions().ConfigureAwait(false);
}
