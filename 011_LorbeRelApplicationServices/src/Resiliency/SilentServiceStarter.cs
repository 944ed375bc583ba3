/*
 * Reacts to each service status change by republishing it as a ServiceStatusChanged event. When
 * the service has stopped, it then tries to start it again without user interaction, provided the
 * controller reports that a silent start is available.
 */
using System;
#nullable disable
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Models.Notifications.Service;

namespace LorbeRel.Application.Services.Resiliency
{
    public class SilentServiceStarter
        : IOnServiceStatusChange
    {
        private readonly IEventFacade _eventFacade;
        private readonly IServiceController _serviceController;
        private readonly ILogger<SilentServiceStarter> _logger;

        public SilentServiceStarter(IEventFacade eventFacade, IServiceController serviceController, ILogger<SilentServiceStarter> logger)
        {
            _eventFacade = eventFacade;
            _serviceController = serviceController;
            _logger = logger;
        }

        public async Task OnServiceStatusChanged(ServiceStatusChangedArguments args, System.Threading.CancellationToken cancellationToken)
        {
            var status = args.Status;   
            // Publishing comes before the start attempt, so subscribers see the Stopped status
            // before any restart begins.
            await _eventFacade.PublishAsync(new ServiceStatusChanged(status), cancellationToken);

            if (status is ServiceStatus.Stopped)
            {
                TryStart();
            }
        }

        private void TryStart()
        {
            // When silent start is unavailable, nothing is done or logged.
            if (_serviceController.SilentStartAvailable())
            {
                try
                {
                    // Only LorbeRelCoreException is caught and logged; any other exception escapes
                    // TryStart and OnServiceStatusChanged.
                    _serviceController.StartService();
                }
                catch (LorbeRelCoreException ex)
                {
                    _logger.LogError(ex, "Failed to start service");
                }
            }
        }
    }
}
