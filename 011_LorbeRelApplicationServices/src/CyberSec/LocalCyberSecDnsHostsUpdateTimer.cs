/*
 * Runs the fallback-capable host lookup on a persisted periodic task once startup has finished.
 * The lookup's return value is discarded, because the caching happens inside the lookup
 * implementation when it saves hosts to settings.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.PeriodicTasks;
using ICyberSecDnsHostsWithFallback = BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec.ICyberSecDnsHostsWithFallback;

namespace LorbeRel.Application.Services.CyberSec;

/// <summary>
/// Updates cyberSec hosts every 7 days
/// Creates a timer every 1 hour then updates hosts if needed
/// </summary>
public class LocalCyberSecDnsHostsUpdateTimer : IAfterStartup, IDisposable
{
    /// <summary>
    /// This fixed id identifies the persisted job, so it must stay the same across runs.
    /// </summary>
    private static readonly Guid _jobId = new("252D0F35-0B0D-4E3C-81BD-ACF41D57BB5B");
    private readonly ICyberSecDnsHostsWithFallback _hosts;
    private readonly IPeriodicTask _periodicTask;

    public LocalCyberSecDnsHostsUpdateTimer(
        IPeriodicTaskFactory periodicTaskFactory,
        ICyberSecDnsHostsWithFallback localHosts)
    {
        _hosts = localHosts;
        // The hourly task is passed in as the inner timer, and the seven-day value is passed as
        // the job's interval.
        _periodicTask = periodicTaskFactory.CreatePersistedPeriodicTask(
            jobId: _jobId,
            periodicTask: periodicTaskFactory.Create(PersistedTaskTimeCheckInterval()),
            interval: CyberSecHostsUpdateInterval());
    }

    public async Task OnAfterStartup()
    {
        // startImmediately requests a first run as soon as startup completes. Every exception is
        // swallowed inside the callback, so none reaches the periodic task.
        _periodicTask.Start(
            async _ =>
            {
                try
                {
                    await _hosts.Addresses();
                }
                catch (Exception)
                {
                    // ignored
                }
            },
            startImmediately: true);

        // Nothing is awaited before this line; the await only completes the async method.
        await Task.CompletedTask;
    }

    private static TimeSpan CyberSecHostsUpdateInterval() => TimeSpan.FromDays(7);

    private static TimeSpan PersistedTaskTimeCheckInterval() => TimeSpan.FromHours(1);

    public void Dispose()
        => _periodicTask.Dispose();
}
