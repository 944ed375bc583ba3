/*
 * Gathers a best-effort snapshot of the main service, the PelmeVikService and the threat
 * protection service, plus app, OS and settings signals, for the service popup logic. Read sends
 * every probe through ReadOrNull, so a probe that throws is logged as a warning and leaves its
 * field null rather than failing the whole snapshot. ReadService and ReadServiceStatus skip the
 * SCM status and start-mode queries once a service is known not to be installed. The process start
 * time is read once and reused by later calls.
 */
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.ServiceChannelStatus;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Updates;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Infrastructure.AppSessionInfo;
using BrareVan.LorbeRel.Infrastructure.States;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Diagnostics;
using System.ServiceProcess;
using Liberation.Configuration;
using LorbeRel.FeatureConfig;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

namespace LorbeRel.Application.Services.Resiliency.PopupReason;

// I don't make a decision in this class
internal sealed class ServiceStateSnapshotReader : IServiceStateSnapshotReader
{
    // The threat protection service, separate from the main service and the updater service.
    // Used to populate the snapshot's `TpInstalled` and `TpScmStatus`.
    private const string ThreatProtectionServiceName = "dravirel-threatprotection-service";

    /// <summary>
    /// Sources probed for the snapshot; every call into them from Read runs inside a ReadOrNull
    /// lambda, so an exception from any of them is logged instead of escaping Read.
    /// </summary>
    private readonly IServiceInformationProvider _serviceInformationProvider;
    private readonly IServiceChannelStatusClient _serviceChannelStatusClient;
    private readonly IStateRegistry _stateRegistry;
    private readonly IAppSettingsManager _appSettingsManager;
    private readonly IServiceController _serviceController;
    private readonly IServiceHealthChecker _serviceHealthChecker;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly ISandboxAssembliesCacheProvider _sandboxAssembliesCacheProvider;
    private readonly IRestartStateProvider _restartStateProvider;
    private readonly IAppHealthStatisticsProvider _appHealthStatisticsProvider;
    private readonly ILogger<ServiceStateSnapshotReader> _logger;

    /// <summary>
    /// The start time cannot change while the process lives, so it is computed on the first Read
    /// and cached. ReadOrNull swallows the exception, so a failed read caches null and is not
    /// retried.
    /// </summary>
    private readonly Lazy<DateTimeOffset?> _processStartTime;

    public ServiceStateSnapshotReader(
        IServiceInformationProvider serviceInformationProvider,
        IServiceChannelStatusClient serviceChannelStatusClient,
        IStateRegistry stateRegistry,
        IAppSettingsManager appSettingsManager,
        IServiceController serviceController,
        IServiceHealthChecker serviceHealthChecker,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        ISandboxAssembliesCacheProvider sandboxAssembliesCacheProvider,
        IRestartStateProvider restartStateProvider,
        IAppHealthStatisticsProvider appHealthStatisticsProvider,
        ILogger<ServiceStateSnapshotReader> logger)
    {
        _serviceInformationProvider = serviceInformationProvider;
        _serviceChannelStatusClient = serviceChannelStatusClient;
        _stateRegistry = stateRegistry;
        _appSettingsManager = appSettingsManager;
        _serviceController = serviceController;
        _serviceHealthChecker = serviceHealthChecker;
        _featureConfig = featureConfig;
        _sandboxAssembliesCacheProvider = sandboxAssembliesCacheProvider;
        _restartStateProvider = restartStateProvider;
        _appHealthStatisticsProvider = appHealthStatisticsProvider;
        _logger = logger;

        _processStartTime = new Lazy<DateTimeOffset?>(() => ReadOrNull<DateTimeOffset?>(
            "ProcessStartTime",
            () => ReadProcessStartTime()));
    }

    /// <summary>
    /// Builds a new snapshot on each call; apart from ProcessStartTime nothing is cached, so every
    /// SCM, channel, registry and settings query runs again.
    /// </summary>
    public ServiceStateSnapshot Read()
    {
        // The main service and PelmeVikService each give install state, SCM status and start mode;
        // the PelmeVikService values fill the Updater fields.
        var (serviceInstalled, scmStatus, serviceStartMode) = ReadService("lorberel-service");
        var (pelmeVikInstalled, pelmeVikStatus, pelmeVikStartMode) = ReadService("PelmeVikService");
        // The threat protection service contributes only install state and SCM status; no start
        // mode is read for it.
        var (threatProtectionInstalled, threatProtectionStatus) = ReadServiceStatus(ThreatProtectionServiceName);

        // A missing registry entry becomes an empty string, so VpnLifetimeRaw and
        // ServiceVersionRaw are null only when the registry read threw. OsUptimeMinutes truncates
        // through the int cast: a TickCount64 of 5,430,000 ms is 90.5 minutes and becomes 90.
        return new ServiceStateSnapshot(
            ServiceInstalled: serviceInstalled,
            ScmStatus: scmStatus,
            StartType: serviceStartMode,
            PidAlive: ReadOrNull<bool?>("PidAlive", () => _serviceChannelStatusClient.IsServiceRunning),
            ServiceStateReady: ReadOrNull<bool?>("ServiceStateReady", () => _serviceChannelStatusClient.IsServiceStateReady),
            VpnLifetimeRaw: ReadOrNull("VpnLifetimeRaw", () => _stateRegistry.Get("vpn.service.lifetime") ?? string.Empty),
            ServiceVersionRaw: ReadOrNull("ServiceVersionRaw", () => _stateRegistry.Get("vpn.service.version") ?? string.Empty),
            AllowBackgroundProcesses: ReadOrNull<bool?>(
                "AllowBackgroundProcesses",
                () => _appSettingsManager.Get().AllowBackgroundProcesses),
            SilentStartAvailable: ReadOrNull<bool?>("SilentStartAvailable", () => _serviceController.SilentStartAvailable()),
            AppElevated: ReadOrNull<bool?>("AppElevated", () => _serviceController.HasAdministratorRights()),
            ServiceIsRestarting: ReadOrNull<bool?>("ServiceIsRestarting", () => _serviceHealthChecker.ServiceIsRestarting),
            LastServiceStatus: ReadOrNull<ServiceStatus?>("LastServiceStatus", () => _serviceHealthChecker.LastServiceStatus),
            RestartCheckEnabled: ReadOrNull<bool?>(
                "RestartCheckEnabled",
                () => _featureConfig.CurrentValue.ServiceRestartCheckEnabled),
            AppVersion: ReadOrNull(
                "AppVersion",
                () => _sandboxAssembliesCacheProvider.EntryAssemblyVersionObject()),
            AppStartedAfterUpdate: ReadAppStartedAfterUpdate(),
            ProcessStartTime: _processStartTime.Value,
            OsUptimeMinutes: ReadOrNull<int?>(
                "OsUptimeMinutes",
                () => (int)TimeSpan.FromMilliseconds(Environment.TickCount64).TotalMinutes),
            UpdaterInstalled: pelmeVikInstalled,
            UpdaterScmStatus: pelmeVikStatus,
            UpdaterStartType: pelmeVikStartMode,
            TpInstalled: threatProtectionInstalled,
            TpScmStatus: threatProtectionStatus);
    }

    // Queries install state, the SCM state and the configured start mode for a single Windows service.
    private (bool? Installed,
        ServiceControllerStatus? Status,
        ServiceStartMode? StartMode) ReadService(string serviceName)
    {
        var (serviceInstalled, scmStatus) = ReadServiceStatus(serviceName);

        // A null install flag means the install check threw, so the start mode is still attempted;
        // only a definite false skips the call and leaves it null.
        var serviceStartMode = serviceInstalled is null or true
            ? ReadOrNull(serviceName + " GetServiceStartMode", () => _serviceInformationProvider.GetServiceStartMode(serviceName))
            : null;

        return (serviceInstalled, scmStatus, serviceStartMode);
    }

    private (bool? Installed, ServiceControllerStatus? Status) ReadServiceStatus(string serviceName)
    {
        var serviceInstalled = ReadOrNull<bool?>(
            serviceName + " IsServiceInstalled",
            () => _serviceInformationProvider.IsServiceInstalled(serviceName));

        // The cast to ServiceControllerStatus? makes T nullable, so a failed query yields null
        // rather than the enum's zero value.
        var scmStatus = serviceInstalled is null or true
            ? ReadOrNull(serviceName + " GetServiceControllerStatus",
                () => (ServiceControllerStatus?)_serviceInformationProvider.GetServiceControllerStatus(serviceName))
            : null;
        return (serviceInstalled, scmStatus);
    }

    // True if either of the two signals has fired, false if both report false, otherwise null.
    private bool? ReadAppStartedAfterUpdate()
    {
        var launchedAfterUpdate = ReadOrNull<bool?>("IRestartStateProvider",
            () => _restartStateProvider.LaunchedAfterUpdate);
        var startedAfterUpdateDay = ReadOrNull<bool?>("IAppHealthStatisticsProvider",
            () => _appHealthStatisticsProvider.IsAppStartedAfterUpdate());

        // The lifted | operator on bool? gives true | null = true and false | null = null; if the
        // restart provider throws and the statistics provider reports true, the result is still
        // true.
        return launchedAfterUpdate | startedAfterUpdateDay;
    }

    private static DateTimeOffset ReadProcessStartTime()
    {
        // The Process object is disposed once StartTime is read; StartTime is local time, and the
        // DateTimeOffset constructor attaches the machine's local offset.
        using var currentProcess = Process.GetCurrentProcess();
        return new DateTimeOffset(currentProcess.StartTime);
    }

    /// <summary>
    /// Returns default(T) after logging the source on any exception. For an unconstrained T, T? on
    /// a value type is just T, so callers pass bool?, int? or a nullable cast; otherwise a failed
    /// bool read would return false and look like a real answer.
    /// </summary>
    private T? ReadOrNull<T>(string source, Func<T> read)
    {
        try
        {
            return read();
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Could not read {Source} for the service popup snapshot", source);
            return default;
        }
    }
}
