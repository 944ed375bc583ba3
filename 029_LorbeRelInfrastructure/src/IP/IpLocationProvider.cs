/*
 * Keeps CurrentLocation up to date from IP data, refreshing it only while the VPN reports
 * Disconnected. At startup, if the VPN is disconnected, a periodic task runs UpdateLocation at
 * once and then every three hours; otherwise IP info is queried once from the service and a flag
 * arms the VPN-state handler. The first Disconnected notification after that starts the periodic
 * task. Every accepted result updates the location and analytics, while results from periodic
 * lookups also feed ISP analytics and are published as events. Failures in these calls are logged
 * or mapped to a default rather than thrown.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Models.IP;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.PeriodicTasks;

namespace LorbeRel.Infrastructure.IP;

public class IpLocationProvider : ILocationProvider, IEventHandler<VpnConnectionStateChanged>, INotificationHandler<VpnConnectionStateChanged>, IBeforeStartup, IDisposable
{
    /// <summary>
    /// Replaced only when SetLocationInfo gets two parseable coordinates and a non-empty country
    /// code; otherwise the previous value stays.
    /// </summary>
    public Location CurrentLocation { get; set; } = Location.Default;

    private readonly ILogger _log;
    private readonly IVpnConnectionService _vpnConnectionService;
    private readonly IIpProvider _ipProvider;
    private readonly IPeriodicTask _locationUpdateTask;
    private readonly IIpInfoAnalytics _ipInfoAnalytics;
    private readonly IEventSource _events;
    private readonly IQuerySource _queries;
    /// <summary>
    /// Set only when startup found the VPN not disconnected; cleared by the first Disconnected
    /// notification, so later notifications do not start the task again.
    /// </summary>
    private bool _shouldHandleDisconnectNotification;

    public IpLocationProvider(
        ILogger<IpLocationProvider> log,
        IVpnConnectionService vpnConnectionService,
        IIpProvider ipProvider,
        IPeriodicTaskFactory periodicTaskFactory,
        IIpInfoAnalytics ipInfoAnalytics,
        IEventSource events,
        IQuerySource queries)
    {
        _log = log;
        _vpnConnectionService = vpnConnectionService;
        _ipProvider = ipProvider;
        _ipInfoAnalytics = ipInfoAnalytics;
        _events = events;
        _queries = queries;

        // Created with the interval here but not started until startup or the disconnect handler
        // calls Start.
        _locationUpdateTask = periodicTaskFactory.Create(GetLocationCheckInterval());
    }

    public async Task OnBeforeStartup()
    {
        await StartLocationUpdatingOrSubscribeToEvents().ConfigureAwait(false);
    }

    public Task Handle(VpnConnectionStateChanged notification, CancellationToken cancellationToken)
    {
        // Notifications for any other state, or while the flag is unset, are ignored.
        if (_shouldHandleDisconnectNotification && notification.State.State == VpnState.Disconnected)
        {
            _locationUpdateTask.Start(UpdateLocation, launchImmediately: true);
            _shouldHandleDisconnectNotification = false;
        }

        return Task.CompletedTask;
    }

    public async Task UpdateLocation(CancellationToken ct = default)
    {
        // Any state other than Disconnected skips the lookup; a failed status read yields
        // Disconnected, so the lookup still runs.
        if (await SafeGetVpnState().ConfigureAwait(false) != VpnState.Disconnected)
        {
            // Do not make API call, as no updating is needed
            return;
        }

        try
        {
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5)); // finish this operation after 5 seconds
            // Cancels on whichever fires first, the five-second timeout or the caller's token; the
            // resulting cancellation is caught and logged below.
            using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cts.Token, ct);
            var ipData = await _ipProvider.GetIspInformation(linkedCts.Token).ConfigureAwait(false);

            // Null or protected results leave location, analytics and events untouched.
            if (ipData is null || ipData.Protected) return;

            ProcessNewIpInfo(ipData, updateAnalyticsIsp: true);

            // Local state is updated first, so CurrentLocation already holds the new value when
            // the event goes out.
            await _events.Publish(ipData, linkedCts.Token).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "Failed to update isp information");
        }
    }

    /// <summary>
    /// Shared by both update paths; only the periodic path passes true, so ISP analytics never come
    /// from the service query.
    /// </summary>
    private void ProcessNewIpInfo(IpInfo ipInfo, bool updateAnalyticsIsp)
    {
        SetLocationInfo(ipInfo);
        _ipInfoAnalytics.SetAnalyticInfo(ipInfo);
        if (updateAnalyticsIsp)
            _ipInfoAnalytics.SetIspInfo(ipInfo.IspName, ipInfo.IspAsn);
    }

    private void SetLocationInfo(IpInfo ipInfo)
    {
        // Invariant culture makes "52.52" parse the same on every locale; for example Latitude
        // "52.52", Longitude "13.40", CountryCode "DE" gives Location((52.52, 13.40), "DE"), while
        // a blank country code keeps the old location even though analytics were still set.
        if (double.TryParse(ipInfo.Latitude, NumberStyles.Any, CultureInfo.InvariantCulture, out var latitude)
            && double.TryParse(ipInfo.Longitude, NumberStyles.Any, CultureInfo.InvariantCulture, out var longitude)
            && !string.IsNullOrEmpty(ipInfo.CountryCode))
        {
            var coordinates = new Core.Models.Geo.Coordinates(latitude, longitude);
            var location = new Location(coordinates, ipInfo.CountryCode);

            CurrentLocation = location;
        }
    }

    private async Task StartLocationUpdatingOrSubscribeToEvents()
    {
        // If the status read throws, this branch is taken and periodic updating starts straight
        // away.
        if (await SafeGetVpnState().ConfigureAwait(false) == VpnState.Disconnected)
            _locationUpdateTask.Start(UpdateLocation, launchImmediately: true);
        else
        {
            // The single service query runs before the flag is set, and its failure is logged
            // inside, so the flag is armed either way.
            await UpdateIpInfoFromService().ConfigureAwait(false);
            _shouldHandleDisconnectNotification = true;
        }
    }

    private async Task UpdateIpInfoFromService()
    {
        try
        {
            var ipInfo = await _queries.Query(new IpInfoRequest()).ConfigureAwait(false);
            if (ipInfo is null)
            {
                _log.LogError("Ip info from service was null");
                return;
            }

            ProcessNewIpInfo(ipInfo, updateAnalyticsIsp: false);
            _log.LogInformation("Ip info updated from service");
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "Failed to update ip info from service");
        }
    }

    private async Task<VpnState> SafeGetVpnState()
    {
        try
        {
            var status = await _vpnConnectionService.Status().ConfigureAwait(false);
            return status.State;
        }
        catch
        {
            return VpnState.Disconnected; // defer ip update until next vpn event
        }
    }

    public void Dispose()
    {
        _locationUpdateTask.Dispose();
    }

    private static TimeSpan GetLocationCheckInterval()
    {
        return TimeSpan.FromHours(3);
    }
}
