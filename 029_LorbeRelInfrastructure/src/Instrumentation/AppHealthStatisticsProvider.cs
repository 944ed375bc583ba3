using System;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Notifications.Service;
using LorbeRel.Core.Models.Updates;

namespace LorbeRel.Infrastructure.Instrumentation;

/// <summary>
/// Startup and uptime figures measured from this process's start, the Windows service states, and
/// what the in-process bus has seen: the last service status, a launch after an update and the
/// number of connection requests.
/// </summary>
public class AppHealthStatisticsProvider : IAppHealthStatisticsProvider,
    IEventHandler<ServiceStatusChanged>,
    IEventHandler<AppLaunchedAfterUpdate>,
    IEventHandler<LegacyConnectionRequested>
{
    private const string VpnServiceName = "lorberel-service";
    private const string ThreatProtectionServiceName = "dravirel-threatprotection-service";
    private const int PingTimeoutMilliseconds = 3000;

    private readonly IServiceInformationProvider _serviceInformationProvider;
    private readonly DateTime _processStartTime;
    private ServiceStatus? _lastServiceStatus;
    private bool _launchedAfterUpdate;
    private int _connectionCallsCount;

    public AppHealthStatisticsProvider(IServiceInformationProvider serviceInformationProvider)
    {
        _serviceInformationProvider = serviceInformationProvider;
        using var process = Process.GetCurrentProcess();
        _processStartTime = process.StartTime;
    }

    /// <summary>
    /// Time since this process started; callers read it when startup has finished.
    /// </summary>
    public int AppStartupTimeInMilliSeconds() => (int)(DateTime.Now - _processStartTime).TotalMilliseconds;

    public int AppStartupTimeInSeconds() => (int)(DateTime.Now - _processStartTime).TotalSeconds;

    /// <summary>
    /// Time since the user's shell started in this session (the user's logon); without one, since
    /// the system started.
    /// </summary>
    public int AppStartupTimeFromUserLogonInSeconds() => (int)(DateTime.Now - UserLogonTime()).TotalSeconds;

    public int AppUptimeInSeconds() => (int)(DateTime.Now - _processStartTime).TotalSeconds;

    public int AppUptimeInMinutes() => (int)(DateTime.Now - _processStartTime).TotalMinutes;

    /// <summary>
    /// The tick count is milliseconds since the system started; read unsigned, it stays right
    /// past its 24.9-day sign wrap.
    /// </summary>
    public int OsUptimeInMinutes(int tickCount) => (int)((uint)tickCount / 60000);

    public bool? IsAppStartedAfterUpdate() => Volatile.Read(ref _launchedAfterUpdate);

    public async Task<bool> IsInternetConnectionOn(string host)
    {
        try
        {
            using var ping = new Ping();
            var reply = await ping.SendPingAsync(host, PingTimeoutMilliseconds);
            return reply.Status == IPStatus.Success;
        }
        catch (Exception exception) when (exception is PingException or InvalidOperationException)
        {
            return false;
        }
    }

    /// <summary>
    /// The service status last published in the app; empty before the first one.
    /// </summary>
    public string LastInAppServiceStatus() => _lastServiceStatus?.ToString() ?? string.Empty;

    public string CurrentLorbeRelServiceStatus() => _serviceInformationProvider.GetServiceStatus(VpnServiceName).ToString();

    public string CurrentThreatProtectionServiceStatus() => _serviceInformationProvider.GetServiceStatus(ThreatProtectionServiceName).ToString();

    public int GetConnectionCallsCount() => Volatile.Read(ref _connectionCallsCount);

    public Task Handle(ServiceStatusChanged @event, CancellationToken cancellationToken)
    {
        _lastServiceStatus = @event.Status;
        return Task.CompletedTask;
    }

    public Task Handle(AppLaunchedAfterUpdate @event, CancellationToken cancellationToken)
    {
        Volatile.Write(ref _launchedAfterUpdate, true);
        return Task.CompletedTask;
    }

    public Task Handle(LegacyConnectionRequested @event, CancellationToken cancellationToken)
    {
        Interlocked.Increment(ref _connectionCallsCount);
        return Task.CompletedTask;
    }

    private static DateTime UserLogonTime()
    {
        using var currentProcess = Process.GetCurrentProcess();
        var sessionId = currentProcess.SessionId;
        var shellStartTimes = Process.GetProcessesByName("explorer")
            .Where(process => process.SessionId == sessionId)
            .Select(process =>
            {
                using (process)
                {
                    try
                    {
                        return (DateTime?)process.StartTime;
                    }
                    catch (Exception exception) when (exception is InvalidOperationException or System.ComponentModel.Win32Exception)
                    {
                        return null;
                    }
                }
            })
            .Where(startTime => startTime.HasValue)
            .Select(startTime => startTime!.Value)
            .ToList();

        return shellStartTimes.Count > 0
            ? shellStartTimes.Min()
            : DateTime.Now - TimeSpan.FromMilliseconds(Environment.TickCount64);
    }
}
