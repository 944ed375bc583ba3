/*
 * Reacts to two update events only while the deprecation update checker reports a deprecated
 * update in progress. After an installed update it restarts the app through the life-cycle
 * manager. When the app shuts down for an update it publishes InteractiveUpdateRequested. Outside
 * that state both handlers return without doing anything.
 */
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Deprecation;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Core.Models.Updates;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.Services.Updates;

public class DeprecatedAppUpdater :
    IEventHandler<UpdateInstalled>,
    IEventHandler<AppShutdownRequestedForUpdate>
{
    private readonly ILifeCycleManager _lifeCycleManager;
    private readonly IDeprecationUpdateChecker _deprecationUpdateChecker;
    private readonly IEventFacade _eventFacade;

    public DeprecatedAppUpdater(ILifeCycleManager lifeCycleManager, IEventFacade eventFacade,
        IDeprecationUpdateChecker deprecationUpdateChecker)
    {
        _lifeCycleManager = lifeCycleManager;
        _eventFacade = eventFacade;
        _deprecationUpdateChecker = deprecationUpdateChecker;
    }

    private async Task RestartAppAndService()
    {
        // The check is made again for each event rather than cached, so the app must still be
        // deprecated and the started flag still set when the event arrives.
        if (!await _deprecationUpdateChecker.IsDeprecatedUpdateInProgress())
        {
            return;
        }

        await _lifeCycleManager.Restart();
    }

    private async Task StartInteractiveInstaller(CancellationToken cancellationToken)
    {
        if (!await _deprecationUpdateChecker.IsDeprecatedUpdateInProgress())
        {
            return;
        }

        // InteractiveUpdateLaunchHandler launches the installer at the path it stored from its own
        // AppShutdownRequestedForUpdate handler, so that path must be recorded before this event
        // is handled.
        await _eventFacade.PublishAsync(new InteractiveUpdateRequested(), cancellationToken);
    }

    public async Task Handle(UpdateInstalled notification, CancellationToken cancellationToken)
    {
        await RestartAppAndService();
    }

    public async Task Handle(AppShutdownRequestedForUpdate notification, CancellationToken cancellationToken)
    {
        await StartInteractiveInstaller(cancellationToken);
    }
}
