using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.DedicatedIp;

namespace LorbeRel.Application.Handlers;

/// <summary>
/// Opens the dedicated IP pages the remote configuration names: the purchase page for the buy
/// button, the dashboard for choosing the dedicated IP's location.
/// </summary>
public class DedicatedIpHandler :
    IEventHandler<DedicatedIpBuyButtonClicked>,
    IEventHandler<DedicatedIpSelectLocationButtonClicked>
{
    private readonly IRemoteConfigSettingsManager _remoteConfigSettingsManager;
    private readonly IForceLoginUrlOpener _urlOpener;
    private readonly ILogger<DedicatedIpHandler> _logger;

    public DedicatedIpHandler(
        IRemoteConfigSettingsManager remoteConfigSettingsManager,
        IForceLoginUrlOpener urlOpener,
        ILogger<DedicatedIpHandler> logger)
    {
        _remoteConfigSettingsManager = remoteConfigSettingsManager;
        _urlOpener = urlOpener;
        _logger = logger;
    }

    public async Task Handle(DedicatedIpBuyButtonClicked @event, CancellationToken cancellationToken) =>
        await Open(await _remoteConfigSettingsManager.GetDedicatedIpUrl().ConfigureAwait(false)).ConfigureAwait(false);

    public async Task Handle(DedicatedIpSelectLocationButtonClicked @event, CancellationToken cancellationToken) =>
        await Open(await _remoteConfigSettingsManager.GetDedicatedIpDashboardUrl().ConfigureAwait(false)).ConfigureAwait(false);

    private Task Open(string url)
    {
        if (!Uri.TryCreate(url, UriKind.Absolute, out var uri))
        {
            _logger.LogWarning("No valid dedicated IP address to open: {Url}", url);
            return Task.CompletedTask;
        }

        return _urlOpener.OpenUrl(uri);
    }
}
