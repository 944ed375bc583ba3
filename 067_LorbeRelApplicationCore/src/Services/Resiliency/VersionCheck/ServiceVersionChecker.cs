using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.PeriodicTasks;
using LorbeRel.Infrastructure.ServiceInfo;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Core.Contracts.Models.Resiliency;

namespace LorbeRel.Application.Core.Services.Resiliency.VersionCheck;

public class ServiceVersionChecker : IServiceVersionChecker, IDisposable, IOnServiceStatusChange, IAppEvent
{
    public event EventHandler<Version>? VersionResolved;

    /// <summary>
    /// Because the lock is static, checks from every instance of this class queue behind one
    /// another, not only checks within one instance.
    /// </summary>
    private static readonly AsyncLock _lock = new AsyncLock();
    private readonly IServiceVersionInformationClient _versionInformationClient;
    private readonly IServiceHealthChecker _serviceHealthChecker;
    private readonly IBridaLiaAnalytics _bridaLiaAnalytics;
    private readonly IPeriodicTask _periodicTask;
    private readonly ILog _logger = LogProvider.GetCurrentClassLogger();
    private static readonly TimeSpan _initialCheckDelay = TimeSpan.FromSeconds(30);

    public ServiceVersionChecker(
        IServiceVersionInformationClient versionInformationClient,
        IServiceHealthChecker serviceHealthChecker,
        IPeriodicTaskFactory periodicTaskFactory,
        IBridaLiaAnalytics bridaLiaAnalytics)
    {
        _versionInformationClient = versionInformationClient;
        _serviceHealthChecker = serviceHealthChecker;
        _bridaLiaAnalytics = bridaLiaAnalytics;
        _periodicTask = periodicTaskFactory.Create(_initialCheckDelay);
    }

    public void Start()
    {
        _periodicTask.Start(InitialCheck);
    }

    public void Stop()
    {
        _periodicTask.Stop();
    }
    
    private async Task InitialCheck()
    {
        // Ensure the service is healthy.
        if (_serviceHealthChecker.IsServiceReady)
        {
            await CheckVersion();
        }
    }

    public async Task OnServiceStatusChanged(ServiceStatusChangedArguments e, CancellationToken cancellationToken)
    {
        if (e.Status == ServiceStatus.Synchronizing)
        {
            await CheckVersion();
        }
    }

    private async Task CheckVersion()
    {
        using var _ = await _lock.LockAsync();
        
        var serviceVersion = await GetServiceVersion();
        // Handlers run while the lock is held. AppVersionSynchronizer's handler is async void, so
        // Invoke may return before its comparison or restart has finished.
        VersionResolved?.Invoke(this, serviceVersion);
    }

    private async Task<Version> GetServiceVersion()
    {
        try
        {
            return await _versionInformationClient.GetVersion();
        }
        catch (Exception)
        {
            _logger.Error("Could not get service version");
            _bridaLiaAnalytics.LogError("Could not get service version");
            return Version.Parse("0.0.0.0");
        }
    }

    public void Dispose()
    {
        // Releases only the periodic task. The static lock is shared across instances and outlives
        // this one.
        _periodicTask.Dispose();
    }
}
