/*
 * Starts and stops the Windows service "dravirel-threatprotection-service" and publishes
 * ThreatProtectionServiceStatusChanged events as its state changes. Starting goes through the
 * proxy client. Stopping first asks the Windows service manager client and waits for the service
 * to stop; if it is still not stopped, stopping falls back to the proxy client. Every public
 * operation takes a static semaphore, so starts and stops never overlap. A remembered expected
 * state is compared with the real one only to log mismatches. Exceptions go to crash reporting and
 * are not rethrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MediatR;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Resiliency;
using System.ServiceProcess;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;
using LorbeRel.Infrastructure.WindowsNative;
using LorbeRel.Shared;
using BrareVan.LorbeRel.Common.Extensions;
using IServiceStopWaiter = LorbeRel.Infrastructure.Windows.WindowsNative.IServiceStopWaiter;

namespace LorbeRel.Infrastructure.ThreatProtection
{
    /// <summary>
    /// Also handles the StopThreatProtectionServiceAndWaitForStatus notification, which may ask for
    /// a notification-center resubscribe after the stop.
    /// </summary>
    public class ThreatProtectionServiceRunner : IThreatProtectionServiceRunner, IEventHandler<StopThreatProtectionServiceAndWaitForStatus>
    {
        /// <summary>
        /// Static, so calls on any instance of this class are serialized against each other, not
        /// only calls on the same instance.
        /// </summary>
        private static readonly SemaphoreSlim Semaphore = new (1, 1);

        private readonly IThreatProtectionProxyClient _client;
        private readonly ICrashReporting _crashReporting;
        private readonly ILogger _log;
        private readonly IServiceInformationProvider _serviceInformation;
        private readonly IServiceStopWaiter _serviceStopWaiter;
        private readonly IEventFacade _eventFacade;
        private readonly IWinServiceManagerClient _winServiceManagerClient;
        /// <summary>
        /// Starts as Stopped and is overwritten with the state actually read after each start or
        /// stop. Mismatches with it are only logged and never change what the methods do.
        /// </summary>
        private ServiceControllerStatus _expectedServiceState = ServiceControllerStatus.Stopped;

        public ThreatProtectionServiceRunner(IThreatProtectionProxyClient client,
            IWinServiceManagerClient winServiceManagerClient,
            ICrashReporting crashReporting,
            IServiceStopWaiter serviceStopWaiter,
            IEventFacade eventFacade,
            IServiceInformationProvider serviceInformation,
            ILoggerFactory loggerFactory)
        {
            _client = client;
            _crashReporting = crashReporting;
            _serviceStopWaiter = serviceStopWaiter;
            _eventFacade = eventFacade;
            _serviceInformation = serviceInformation;
            _winServiceManagerClient = winServiceManagerClient;
            _log = loggerFactory.CreateLogger("ThreatProtection");
        }

        /// <summary>
        /// True for every status other than Stopped, including StartPending, StopPending and
        /// Paused.
        /// </summary>
        public bool IsRunningOrPending()
        {
            return ServiceState() != ServiceControllerStatus.Stopped;
        }

        /// <summary>
        /// Uses the stop that does not wait, so shutdown is not held up waiting for the service to
        /// reach Stopped.
        /// </summary>
        public Task OnBeforeShutdown()
        {
            return StopWithoutWaiting();
        }

        public ServiceControllerStatus ServiceState()
        {
            return _serviceInformation.GetServiceControllerStatus("dravirel-threatprotection-service");
        }

        public async Task StartService(string version = "")
        {
            try
            {
                await Semaphore.WaitAsync();
                _log.LogInformation("Starting Threat protection service");
                var serviceStatus = ServiceState();
                if (serviceStatus != _expectedServiceState)
                {
                    _log.LogError("While starting TP expected state was {_expectedServiceState}, but found {serviceStatus}.",
                        _expectedServiceState, serviceStatus);
                }

                // Only a Stopped service is started. Any other status, for example StartPending,
                // is taken as the new expected state and no start is requested.
                if (serviceStatus == ServiceControllerStatus.Stopped)
                {
                    await _client.StartThreatProtectionService(version);
                    // The state is read again after the start request. If the service is not yet
                    // Running (for example StartPending), an error is logged and the method
                    // returns early; the finally block still releases the semaphore.
                    _expectedServiceState = ServiceState();
                    if (_expectedServiceState != ServiceControllerStatus.Running)
                    {
                        _log.LogError("TP service start was not successful, exiting with service state: {_expectedServiceState}", _expectedServiceState);
                        return;
                    }
                }
                else
                {
                    _expectedServiceState = serviceStatus;
                }
            }
            catch (Exception ex)
            {
                // The exception is reported and swallowed, so the caller gets no signal that the
                // start failed.
                _crashReporting.SendException(new UnableToStartThreatProtectionException(
                    $"TP service start crashed with expected state: {_expectedServiceState}", ex));
            }
            finally
            {
                Semaphore.Release();
            }
        }

        public async Task Handle(StopThreatProtectionServiceAndWaitForStatus notification, CancellationToken cancellationToken)
        {
            // StopService catches its own exceptions, so the resubscribe below still runs after a
            // failed stop.
            await StopService();

            if (notification.ResubscribeMqtt)
            {
                // The publish task is not awaited, so Handle can complete before subscribers
                // receive the event.
                _eventFacade.Publish(new NotificationCenterResubscribed()).SafeIgnore();
            }
        }

        public async Task StopService()
        {
            try
            {
                await Semaphore.WaitAsync();
                var serviceStatus = ServiceState();
                if (serviceStatus != _expectedServiceState)
                {
                    _log.LogError("While stopping TP expected state was {_expectedServiceState}, but found {serviceStatus}",
                        _expectedServiceState, serviceStatus);
                }

                // Only a Running service is stopped. If the direct stop still leaves it not
                // Stopped after waiting, the proxy client is asked to stop it; no further status
                // is published after that fallback.
                if (serviceStatus == ServiceControllerStatus.Running)
                {
                    if (!await StopServiceDirectly(true))
                    {
                        await StopServiceViaController();
                    }
                }
                else
                {
                    // A service that is not Running is left alone. Its current state is adopted
                    // and published: Stopped becomes Disabled, and any pending state becomes
                    // Starting.
                    _expectedServiceState = serviceStatus;
                    await PublishStatus(_expectedServiceState);
                }
            }
            catch (Exception ex)
            {
                _crashReporting.SendException(new UnableToStopThreatProtectionException(
                    $"TP service stop crashed with expected state: {_expectedServiceState}", ex));
                // After a crash the real state is read again so that the expected state and the
                // published status match what the service reports.
                _expectedServiceState = ServiceState();
                await PublishStatus(_expectedServiceState);
            }
            finally
            {
                _log.LogInformation("TP service stop finished with service state: {serviceState}",
                    _expectedServiceState);
                Semaphore.Release();
            }
        }

        private async Task StopWithoutWaiting()
        {
            try
            {
                await Semaphore.WaitAsync();
                var serviceStatus = ServiceState();
                // Pending or other non-Running states are left untouched. The false argument skips
                // waiting and status publishing, and the boolean result is not used.
                if (serviceStatus == ServiceControllerStatus.Running)
                {
                    await StopServiceDirectly(false);
                }
            }
            catch (Exception ex)
            {
                _crashReporting.SendException(new UnableToStopThreatProtectionException(
                    $"TP service stop without waiting crashed with expected state: {_expectedServiceState}", ex));
            }
            finally
            {
                Semaphore.Release();
            }
        }

        /// <summary>
        /// Returns true only if the service reads Stopped right after the stop request, or after
        /// the wait when waiting is on. Without waiting, a service that is still StopPending makes
        /// this return false.
        /// </summary>
        private async Task<bool> StopServiceDirectly(bool waitForStatusChange)
        {
            await _winServiceManagerClient.Stop();

            if (waitForStatusChange)
            {
                await _serviceStopWaiter.WaitForServiceToStop("dravirel-threatprotection-service");
                // Publishes the state read after the wait; a service that did not reach Stopped is
                // reported as Starting.
                await PublishStatus(ServiceState());
            }

            _expectedServiceState = ServiceState();
            if (_expectedServiceState != ServiceControllerStatus.Stopped)
            {
                _log.LogError("TP service stop was not successful, exiting with service state: {expectedServiceState}, stop was run with waiting: {waitRequired}", _expectedServiceState, waitForStatusChange);
                return false;
            }

            return true;
        }

        private async Task StopServiceViaController()
        {
            await _client.StopThreatProtectionService();
        }

        /// <summary>
        /// Stopped maps to Disabled; every other status, including Running and StopPending, maps to
        /// Starting.
        /// </summary>
        private async Task PublishStatus(ServiceControllerStatus status)
        {
            if (status == ServiceControllerStatus.Stopped)
            {
                await _eventFacade.Publish(new ThreatProtectionServiceStatusChanged(
                    ThreatProtectionServiceState.Disabled));
            }
            else
            {
                await _eventFacade.Publish(new ThreatProtectionServiceStatusChanged(
                    ThreatProtectionServiceState.Starting));
            }
        }
    }
}
