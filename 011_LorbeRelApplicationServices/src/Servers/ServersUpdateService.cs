/*
 * Refreshes the server list hourly and when a user logs in, but only while the VPN state allows
 * external calls. A refresh fetches servers and overwrites the cache. While connected, it also
 * asks the API for the active server's status and publishes ReconnectRequiredNotification if that
 * server is not online. The status request shares a cancellation source that connection-change and
 * disconnect attempts cancel. Every refresh attempt, successful or not, ends by publishing
 * UpdateServersRequested.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Servers.Api;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Core.Models.Handlers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Validation;
using LorbeRel.Infrastructure.Servers;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.PeriodicTasks;
using IAfterStartup = LorbeRel.Core.Contracts.Interfaces.Startup.IAfterStartup;

namespace LorbeRel.Application.Services.Servers;
public class ServersUpdateService
    : IDisposable,
        IAfterStartup,
        IOnUserChange,
        IEventHandler<UiChangeConnectionAttempt>,
        IEventHandler<DisconnectAttempt>
{
    private readonly VpnServers _vpnServers;
    private readonly ICachedServers _cachedServers;
    private readonly IEventFacade _eventFacade;
    private readonly IServerProvider _apiServers;
    private readonly ILogger _log;
    private readonly IPeriodicTask _periodicTask;
    private readonly IVpnConnectionStateService _vpnConnectionStateService;
    /// <summary>
    /// Set only while a status request runs, so the event handlers can cancel it; null otherwise.
    /// </summary>
    private CancellationTokenSource? _apiRequestCts;

    public ServersUpdateService(VpnServers vpnServers,
        ICachedServers cachedServers,
        IPeriodicTaskFactory periodicTaskFactory,
        IServerProvider apiServers,
        IEventFacade eventFacade,
        IVpnConnectionStateService vpnConnectionStateService,
        ILogger<ServersUpdateService> log)
    {
        _vpnServers = vpnServers;
        _cachedServers = cachedServers;
        _eventFacade = eventFacade;
        _apiServers = apiServers;
        _log = log;
        // The interval is fixed at one hour.
        _periodicTask = periodicTaskFactory.Create(GetServerUpdateInterval());
        _vpnConnectionStateService = vpnConnectionStateService;
    }

    public Task OnAfterStartup()
    {
        // With startImmediately false, the first periodic run waits one interval. OnUserChanged
        // covers the refresh at login.
        _periodicTask.Start(GetServersTask, startImmediately: false);
        return Task.CompletedTask;
    }

    public async Task OnUserChanged(User user, CancellationToken cancellationToken)
    {
        if (user.IsLoggedIn())
        {
            await GetServersTask();
        }
    }

    public async Task<ServerDescription[]?> GetServers()
    {
        // Null means the refresh was skipped because of the VPN state, not that the fetch returned
        // nothing.
        if (!IsValid(_vpnConnectionStateService.VpnState))
        {
            return null;
        }

        var updatedServers = await _vpnServers.Servers();

        // The cache is overwritten before the status check, so cancelling that check never undoes
        // the update.
        await _cachedServers.OverrideCacheAsync(updatedServers);

        if (_vpnConnectionStateService.VpnState == LorbeRel.Core.Models.Vpn.VpnState.Connected)
        {
            var activeServerId = _vpnConnectionStateService.ActiveServer?.ServerConnectRelatedInfo?.Id;
            _apiRequestCts = new CancellationTokenSource();
            // A missing or non-positive active server id skips the status call entirely.
            if (activeServerId is > 0 && (await _apiServers.GetServerStatus(activeServerId.Value, _apiRequestCts.Token))
                    .Status != LorbeRel.Core.Models.Servers.Contracts.Status.Online)
            {
                await _eventFacade.PublishAsync(new ReconnectRequiredNotification(), _apiRequestCts.Token);
            }

            // Clearing the field makes later cancel attempts no-ops until the next request.
            DisposeApiRequestCts();
        }

        return updatedServers;
    }

    public bool IsValid(LorbeRel.Core.Models.Vpn.VpnState state)
    {
        return ExternalCallValidator.CanDoExternalCall(state);
    }

    public async Task GetServersTask(CancellationToken ct = default)
    {
        if (await GetServers() == null)
        {
            // A skip caused by the VPN state is logged as a failure too.
            _log.LogError("Failed to get servers");
        }

        // Fire-and-forget, published even when servers could not be fetched.
        _eventFacade.PublishAndForget(new UpdateServersRequested(), ct);
    }

    public Task Handle(UiChangeConnectionAttempt notification, CancellationToken cancellationToken)
    {
        return CancelApiRequest();
    }

    public Task Handle(DisconnectAttempt notification, CancellationToken cancellationToken)
    {
        return CancelApiRequest();
    }

    public void Dispose() => _periodicTask.Dispose();

    private static TimeSpan GetServerUpdateInterval()
    {
        return TimeSpan.FromHours(1);
    }

    private Task CancelApiRequest()
    {
        // With no request in flight the field is null and nothing happens.
        _apiRequestCts?.Cancel();
        return Task.CompletedTask;
    }

    private void DisposeApiRequestCts()
    {
        if (_apiRequestCts == null)
        {
            return;
        }
        _apiRequestCts.Dispose();
        _apiRequestCts = null;
    }
}
