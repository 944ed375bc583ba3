/*
 * Screen shown when the background service has failed, letting the user start it again. Activation
 * publishes a shown event. StartService first applies the background-process choice and publishes
 * a click event. Then, guarded by CanStartService, it closes this screen, starts the service on a
 * worker thread if its status reads Stopped, and publishes a message on the UI thread asking the
 * failure screen to close. CanStartService serves both as the re-entry guard and as the bound
 * enabled state of the start action.
 */
using ServiceStatus = LorbeRel.Core.Contracts.Models.Resiliency.ServiceStatus;
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.Settings;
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
    public sealed class ServiceFailureViewModel : Screen
    {
        private readonly IServiceController _serviceController;
        private readonly IEventFacade _eventFacade;
        private readonly IBackgroundProcessManager _backgroundProcessManager;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        /// <summary>
        /// Both flags start true, so the start action is enabled and background processes are
        /// allowed until the user changes them.
        /// </summary>
        private bool _canStartService = true;
        private bool _allowBackgroundProcesses = true;

        public ServiceFailureViewModel(IServiceController serviceController,
            IEventFacade eventFacade,
            IBackgroundProcessManager backgroundProcessManager)
        {
            _serviceController = serviceController;
            _eventFacade = eventFacade;
            _backgroundProcessManager = backgroundProcessManager;
        }

        public bool CanStartService
        {
            get => _canStartService;
            set => Set(ref _canStartService, value);
        }

        public bool AllowBackgroundProcesses
        {
            get => _allowBackgroundProcesses;
            set => Set(ref _allowBackgroundProcesses, value);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // The publish task is not awaited, so activation does not wait for the shown event to
            // be delivered.
            _eventFacade.Publish(new RestartServiceShown(), cancellationToken).SafeIgnore();
            await base.OnActivateAsync(cancellationToken);
        }

        public async void StartService()
        {
            // Runs on every click, before the guard, so the checkbox value is applied even when a
            // start is already in progress.
            _backgroundProcessManager.OnAllowBackgroundProcessesChanged(AllowBackgroundProcesses, CancellationToken.None);
            _eventFacade.Publish(new RestartServiceProceedClicked()).SafeIgnore();

            if (!CanStartService)
            {
                return;
            }

            try
            {
                // Cleared before the first await, so a second click during the close or the status
                // check returns at the guard; the finally block restores it whatever the outcome.
                CanStartService = false;

                await TryCloseAsync();

                // The blocking status query and start run on the thread pool; a service in any
                // status other than Stopped is left as is, and the close message is still
                // published.
                await Task.Run(() =>
                {
                    var serviceStatus = _serviceController.GetServiceStatus();
                    if (serviceStatus == ServiceStatus.Stopped)
                    {
                        _serviceController.StartService();
                    }
                });

                await _eventFacade.PublishOnUIThreadAsync(new CloseServiceFailureScreenMessage());
            }
            catch (LorbeRelCoreException e)
            {
                // Only LorbeRelCoreException is caught here; when it is thrown, the error is
                // logged and the close message is not published.
                _log.Error($"Failed to start service", e);
            }
            finally
            {
                CanStartService = true;
            }
        }
    }
}
