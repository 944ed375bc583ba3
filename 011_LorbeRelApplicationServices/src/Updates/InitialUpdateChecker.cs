/*
 * Schedules one update check a minute after startup. The constructor creates a one-time periodic
 * task, and OnAfterStartup starts it; when it runs, it publishes CheckForUpdates with no channel
 * argument.
 */
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Messages.Updates;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.PeriodicTasks;
namespace LorbeRel.Application.Services.Updates;

public class InitialUpdateChecker : IAfterStartup
{
    private static readonly TimeSpan _checkInterval = TimeSpan.FromMinutes(1);
    private readonly IEventFacade _eventFacade;
    private readonly IPeriodicTask _periodicTask;

    public InitialUpdateChecker(IPeriodicTaskFactory periodicTaskFactory, IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;

        _periodicTask = periodicTaskFactory.CreateOneTime(_checkInterval);
    }

    private async Task PerformInitialUpdateCheck(CancellationToken ct)
    {
        await _eventFacade.PublishAsync(new CheckForUpdates(), ct);
    }

    public async Task OnAfterStartup()
    {
        // startImmediately is false, so the run waits for the one-minute interval instead of
        // firing at startup.
        _periodicTask.Start(PerformInitialUpdateCheck, startImmediately: false);
        await Task.CompletedTask;
    }
}
