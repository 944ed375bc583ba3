/*
 * Reacts to service status changes by broadcasting them. For NotReady and RestartNeeded it also
 * tries to start or restart the service when the controller allows a silent start. The publishes
 * are not awaited, while start and restart run synchronously before a completed task is returned.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Core.Models.Notifications.Service;
using LorbeRel.Core.Models.Resiliency;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Shared;
using LorbeRel.Core.Contracts.Models.Resiliency;

namespace LorbeRel.Application.Core.Services.Resiliency;

public class SilentServiceStarter : IOnServiceStatusChange
{
    private static readonly ILog _log = LogProvider.GetCurrentClassLogger();
    private readonly IMediator _mediator;
    private readonly IEventFacade _eventFacade;
    private readonly IServiceController _serviceController;

    public SilentServiceStarter(IMediator mediator, IEventFacade eventFacade, IServiceController serviceController)
    {
        _mediator = mediator;
        _eventFacade = eventFacade;
        _serviceController = serviceController;
    }
    
    public Task OnServiceStatusChanged(ServiceStatusChangedArguments args, CancellationToken cancellationToken)
    {
        var status = args.Status;
        // The mediator publish is not awaited, and the UI running-status message below is sent for
        // every status.
        _mediator.Publish(new ServiceStatusChanged(status), cancellationToken).SafeIgnore();

        // Only NotReady and RestartNeeded act on the service; every other status just passes
        // through to the publishes.
        switch (status)
        {
            case ServiceStatus.NotReady:
                TryStart();
                break;
            case ServiceStatus.RestartNeeded:
                TryRestart();
                break;
        }

        _eventFacade.PublishOnUIThreadAsync(new ServiceRunningStatusMessage(status)).SafeIgnore();
        return Task.CompletedTask;
    }

    private void TryStart()
    {
        // Without silent start nothing is attempted. Core exceptions are logged and swallowed,
        // while other exception types propagate out of OnServiceStatusChanged.
        if (_serviceController.SilentStartAvailable())
        {
            try
            {
                _serviceController.StartService();
            }
            catch (LorbeRelCoreException e)
            {
                _log.Error("Failed to start service", e);
            }
        }
    }

    private void TryRestart()
    {
        // Same pattern as TryStart, with a restart instead of a start.
        if (_serviceController.SilentStartAvailable())
        {
            try
            {
                _serviceController.RestartService();
            }
            catch (LorbeRelCoreException e)
            {
                _log.Error("Failed to restart service", e);
            }
        }
    }
}
