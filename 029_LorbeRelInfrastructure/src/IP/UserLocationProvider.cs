/*
 * Tracks the user's current location from IP lookups and lets callers wait until a first real
 * location is known. IP info arrives by two routes: pushed events from the service, and a periodic
 * task that queries the service every three hours and falls back to the IP provider. Both routes
 * go through ProcessNewIpInfo, and the first location that parses completes the readiness task.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Melranex.Communication.Pipes;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Models.Geo;
using LorbeRel.Infrastructure.Extensions;
using LorbeRel.Core.PeriodicTasks;

namespace LorbeRel.Infrastructure.IP;

public class UserLocationProvider : ILocationProvider, IUserCountryProvider, IBeforeStartup, IDisposable
{
    private readonly IIpProvider _ipProvider;
    private readonly ILogger<UserLocationProvider> _logger;
    private readonly IPeriodicTask _locationUpdateTask;
    private readonly IIpInfoAnalytics _ipInfoAnalytics;
    private readonly IEventTarget _events;
    private readonly IQuerySource _queries;
    /// <summary>
    /// Completed by the first usable location; later results are ignored. Continuations run
    /// asynchronously, so waiting callers do not resume on the thread that is updating the
    /// location.
    /// </summary>
    private readonly System.Threading.Tasks.TaskCompletionSource _firstLocationResolved
        = new(TaskCreationOptions.RunContinuationsAsynchronously);

    /// <summary>
    /// Stays Location.Default until a usable location arrives; check IsLocationReady to tell the
    /// two apart.
    /// </summary>
    public Location CurrentLocation { get; private set; } = Location.Default;

    public UserLocationProvider(
        IIpProvider ipProvider,
        ILogger<UserLocationProvider> logger,
        IPeriodicTaskFactory periodicTaskFactory,
        IIpInfoAnalytics ipInfoAnalytics,
        IEventTarget events,
        IQuerySource queries)
    {
        _ipProvider = ipProvider;
        _logger = logger;
        _ipInfoAnalytics = ipInfoAnalytics;
        _events = events;
        _queries = queries;

        // Creating the task does not start it; it runs only after OnBeforeStartup starts it.
        _locationUpdateTask = periodicTaskFactory.Create(GetLocationCheckInterval());

        events.Subscribe<IpLocationInfo>(SaveIpInfo);
    }

    public bool IsLocationReady => _firstLocationResolved.Task.IsCompleted;

    public Task WaitForLocationReady(TimeSpan timeout, CancellationToken ct)
    {
        var task = _firstLocationResolved.Task;
        // A completed task is returned as is. Otherwise WaitAsync throws TimeoutException if the
        // timeout passes first, or a cancellation exception if ct is cancelled.
        return task.IsCompleted ? task : task.WaitAsync(timeout, ct);
    }

    public async Task<string?> GetCountryCode(TimeSpan timeout, CancellationToken ct)
    {
        try
        {
            await WaitForLocationReady(timeout, ct).ConfigureAwait(false);
            return CurrentLocation.CountryCode;
        }
        catch (TimeoutException)
        {
            _logger.LogDebug("Location was not resolved in time");
            return null;
        }
    }

    public Task OnBeforeStartup()
    {
        _locationUpdateTask.Start(UpdateIpInfoFromService, startImmediately: true);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Analytics are updated even when SetLocationInfo rejects the coordinates or the country code.
    /// </summary>
    private void ProcessNewIpInfo(Core.Models.IP.IpInfo ipInfo)
    {
        SetLocationInfo(ipInfo);
        _ipInfoAnalytics.SetAnalyticInfo(ipInfo);
        _ipInfoAnalytics.SetIspInfo(ipInfo.IspName, ipInfo.IspAsn);
    }

    private void SetLocationInfo(Core.Models.IP.IpInfo ipInfo)
    {
        // The invariant culture makes a value such as 52.5 parse the same under every system
        // locale. All three checks must pass; otherwise nothing changes and readiness is not
        // signalled.
        if (double.TryParse(ipInfo.Latitude, NumberStyles.Any, CultureInfo.InvariantCulture, out var latitude)
            && double.TryParse(ipInfo.Longitude, NumberStyles.Any, CultureInfo.InvariantCulture, out var longitude)
            && !string.IsNullOrEmpty(ipInfo.CountryCode))
        {
            var coordinates = new Coordinates(latitude, longitude);
            var location = new Location(coordinates, ipInfo.CountryCode);
            _logger.LogDebug("Location updated to {countryCode}", location.CountryCode);
            CurrentLocation = location;
            _firstLocationResolved.TrySetResult();
        }
    }

    /// <summary>
    /// Handles pushed IP info; null info is logged and dropped without changing the location.
    /// </summary>
    private Task SaveIpInfo(IpLocationInfo ipLocationInfo, CancellationToken ct)
    {
        if (ipLocationInfo.IpInfo is null)
        {
            _logger.LogInformation("Received bad IP info from service");
            return Task.CompletedTask;
        }

        _logger.LogDebug("Received IP info from service");
        ProcessNewIpInfo(ipLocationInfo.IpInfo);

        // Reset is called only after OnBeforeStartup has started the task; info pushed before that
        // is processed but does not touch the task.
        if (_locationUpdateTask.IsRunning)
        {
            _locationUpdateTask.Reset();
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Runs on each periodic tick. A null result means the service query itself failed, so the
    /// method stops there. Info that is present is used as it is; otherwise the IP provider is
    /// asked, using the VPN state the service reported.
    /// </summary>
    private async Task UpdateIpInfoFromService(CancellationToken ct)
    {
        try
        {
            var ipLocationInfo = await GetIpInfoFromService(ct).ConfigureAwait(false);

            if (ipLocationInfo is null)
            {
                _logger.LogWarning("Service returned no info, it is likely down.");
                return;
            }

            if (ipLocationInfo.IpInfo is not null)
            {
                ProcessNewIpInfo(ipLocationInfo.IpInfo);
                return;
            }

            _logger.LogError("IP info from service was null");
            // ValidateLocation drops the result unless that state is Disconnected, so this
            // fallback returns null while the VPN is connected.
            Core.Models.IP.IpInfo? ipInfo = await GetIpInfoFromApi(ipLocationInfo.VpnState, ct).ConfigureAwait(false);

            if (ipInfo is not null)
            {
                ProcessNewIpInfo(ipInfo);
                return;
            }

            _logger.LogError("IP info from API was null");
        }
        catch (Exception ex)
        {
            // Catching every exception keeps a failed lookup from escaping this method.
            _logger.LogError(ex, "Failed to update IP info");
        }
    }

    /// <summary>
    /// Any failure, including cancellation, is logged and turned into null, which the caller treats
    /// as the service being down.
    /// </summary>
    private async Task<IpLocationInfo?> GetIpInfoFromService(CancellationToken ct)
    {
        try
        {
            _logger.LogDebug("Fetching IP info from service");

            return await _queries.Query<IpInfoRequest, IpLocationInfo>(
                new IpInfoRequest(),
                static err => err.LastException,
                ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to retrieve IP info from service");
            return null;
        }
    }

    /// <summary>
    /// Exceptions and results rejected by ValidateLocation both come back as null.
    /// </summary>
    private async Task<Core.Models.IP.IpInfo?> GetIpInfoFromApi(
        Core.Models.Vpn.VpnState vpnConnectionState,
        CancellationToken ct)
    {
        try
        {
            _logger.LogDebug("Fetching IP info from API");

            var serverLocationInfo = await _ipProvider.GetIspInformation(ct).ConfigureAwait(false);
            return serverLocationInfo.ValidateLocation(vpnConnectionState, _logger);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to retrieve IP info from API");
            return null;
        }
    }

    /// <summary>
    /// Unsubscribes the same method that the constructor subscribed, so events stop reaching this
    /// instance once it is disposed.
    /// </summary>
    public void Dispose()
    {
        _locationUpdateTask.Dispose();
        _events.Unsubscribe<IpLocationInfo>(SaveIpInfo);
    }

    /// <summary>
    /// Returns the time interval for IP location checks.
    /// Defaults to 3 hours.
    /// </summary>
    /// <returns><see cref="TimeSpan"/> instance representing IP location check interval.</returns>
    private static TimeSpan GetLocationCheckInterval() => TimeSpan.FromHours(3);
}
