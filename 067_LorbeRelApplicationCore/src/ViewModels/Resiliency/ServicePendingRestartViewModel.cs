/*
 * Screen offered when the service is waiting for a restart, letting the user trigger it.
 * Activation publishes a shown event. RestartService publishes a proceed event, then, guarded by
 * CanRestartService, closes this screen. It calls RestartService on the controller from a worker
 * thread only when the status reads Stopped, then publishes the close-failure-screen message on
 * the UI thread.
 */
using ServiceStatus = LorbeRel.Core.Contracts.Models.Resiliency.ServiceStatus;
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Messages.Resiliency;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Resiliency;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Shared;
using ILog = LorbeRel.Logging.Abstractions.ILog;
using CancellationToken = System.Threading.CancellationToken;

namespace LorbeRel.Application.Core.ViewModels.Resiliency
{
    public sealed class ServicePendingRestartViewModel : Screen
    {
        private readonly IServiceController _serviceController;
        private readonly IEventFacade _eventFacade;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        /// <summary>
        /// Re-entry guard and bound enabled state for the restart action; starts true.
        /// </summary>
        private bool _canRestartService = true;

        public ServicePendingRestartViewModel(IServiceController serviceController, IEventFacade eventFacade)
        {
            _serviceController = serviceController;
            _eventFacade = eventFacade;
        }

        public bool CanRestartService
        {
            get => _canRestartService;
            set => Set(ref _canRestartService, value);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            _eventFacade.Publish(new ServicePendingRestartShown(), cancellationToken).SafeIgnore();
            await base.OnActivateAsync(cancellationToken);
        }

        public async void RestartService()
        {
            // Published on every call, including calls rejected by the guard below.
            _eventFacade.Publish(new ServicePendingRestartProceeded()).SafeIgnore();

            if (!CanRestartService)
            {
                return;
            }

            try
            {
                // Cleared before awaiting, so repeated clicks return early until the finally block
                // resets it.
                CanRestartService = false;

                await TryCloseAsync();

                // Blocking controller calls run on the thread pool; a status other than Stopped
                // skips the restart but still leads to the close message.
                await Task.Run(() =>
                {
                    var serviceStatus = _serviceController.GetServiceStatus();
                    if (serviceStatus == ServiceStatus.Stopped)
                    {
                        _serviceController.RestartService();
                    }
                });

                await _eventFacade.PublishOnUIThreadAsync(new CloseServiceFailureScreenMessage());
            }
            catch (LorbeRelCoreException e)
            {
                // Core exceptions are logged and not rethrown; other exception types are not
                // caught here.
                _log.Error($"Failed to restart service", e);
            }
            finally
            {
                CanRestartService = true;
            }
        }
    }
}
