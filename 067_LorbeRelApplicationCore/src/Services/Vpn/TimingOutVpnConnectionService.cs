/*
 * Wraps another VPN connection service and adds a connection timeout. Each connect arms a delayed
 * check, and if the state is not Connected when that check fires, a TimedOut error is raised.
 * Exit-node servers use a different delayed task from other servers, and only the task chosen by
 * the latest connect is tracked for aborting. A Connected status from the wrapped service, or a
 * disconnect, aborts the pending check. Timeout errors and errors from the wrapped service reach
 * subscribers through the same ErrorOccurred event, while status and reconnect subscriptions go
 * straight to the wrapped service.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.DelayedTasks;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Logging;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.Notifications.Meshnet.ConnectToDevice;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using Melranex.Communication.Ipc.Annotations;
using LorbeRel.Resources.Properties;
using VpnReconnectOnErrorOccurredEventArgs = Liberation.Vpn.VPN.VpnReconnectOnErrorOccurredEventArgs;

namespace LorbeRel.Application.Core.Services.Vpn
{
    public class TimingOutVpnConnectionService : IVpnConnectionService
    {
        private readonly IVpnConnectionService _decorated;
        private readonly IDelayedTask _connectionTimeoutCheckTask;
        private readonly IDelayedTask _meshnetTrafficRoutingConnectionTimeoutCheckTask;
        /// <summary>
        /// The delayed task armed by the latest connect. It is null until the first connect, hence
        /// the null-conditional aborts.
        /// </summary>
        private IDelayedTask _currentTimeoutTask;
        private readonly IMessagingBus _messagingBus;
        private readonly ILoggerQueue _loggerQueue;

        public TimingOutVpnConnectionService(
            IVpnConnectionService decorated,
            IDelayedTask connectionTimeoutCheckTask,
            IDelayedTask meshnetTrafficRoutingConnectionTimeoutCheckTask,
            IMessagingBus messagingBus,
            ILoggerQueue loggerQueue)
        {
            _decorated = decorated;
            _connectionTimeoutCheckTask = connectionTimeoutCheckTask;
            _meshnetTrafficRoutingConnectionTimeoutCheckTask = meshnetTrafficRoutingConnectionTimeoutCheckTask;
            _messagingBus = messagingBus;
            _loggerQueue = loggerQueue;

            _decorated.ErrorOccurred += DecoratedOnErrorOccurred;
            _decorated.StatusChanged += AbortTimeoutOnConnectedStatus;
        }

        public event EventHandler<VpnConnectionStatusChangedEventArgs> StatusChanged
        {
            // Handlers are attached to the wrapped service itself, so they receive its status
            // events directly and this class raises no status events of its own.
            add => _decorated.StatusChanged += value;
            remove => _decorated.StatusChanged -= value;
        }

        public event EventHandler<VpnManagerErrorOccurredEventArgs> ErrorOccurred;

        public event EventHandler<VpnReconnectOnErrorOccurredEventArgs> VpnReconnectOnErrorOccurred
        {
            add => _decorated.VpnReconnectOnErrorOccurred += value;
            remove => _decorated.VpnReconnectOnErrorOccurred -= value;
        }

        public Task Connect(
            ServerDescription server,
            Guid connectionId)
        {
            _loggerQueue.Enqueue("Executing connect using GRPC TimingOutVpnConnectionService old");
            //old method should not be used anymore
            StartConnectionTimeout(server);
            return _decorated.Connect(server, connectionId);
        }

        public Task Connect(VpnConnectionSettings vpnConnectionSettings, Guid connectionId)
        {
            _loggerQueue.Enqueue("Executing connect using GRPC TimingOutVpnConnectionService");
            StartConnectionTimeout(vpnConnectionSettings.ServerDescription);
            return _decorated.Connect(vpnConnectionSettings, connectionId);
        }

        /// <summary>
        /// Example: an exit-node server selects the meshnet routing task. Aborting before Delay
        /// drops any check left on that task by an earlier connect, so repeated connects keep only
        /// the newest timeout.
        /// </summary>
        private void StartConnectionTimeout(ServerDescription server)
        {
            _currentTimeoutTask = server.IsExitNode
                ? _meshnetTrafficRoutingConnectionTimeoutCheckTask
                : _connectionTimeoutCheckTask;

            _currentTimeoutTask.Abort();

            _currentTimeoutTask.Delay(RaiseErrorIfNotConnected);
        }

        public Task Disconnect()
        {
            _currentTimeoutTask?.Abort();
            return _decorated.Disconnect();
        }

        public Task<VpnConnectionStatus> Status(bool periodicCheck = false)
        {
            // periodicCheck is not passed on, so the wrapped Status is called with its default.
            return _decorated.Status();
        }

        public async Task<VpnConnectionStatus> GetConnectionStatus()
        {
            return await _decorated.GetConnectionStatus();
        }

        public void SetDecoratorInstance(Func<IVpnConnectionService> del)
        {
            _decorated.SetDecoratorInstance(del);
        }

        public void NotifyAdditionalState(VpnState vpnState)
        {
            _decorated.NotifyAdditionalState(vpnState);
        }

        /// <summary>
        /// Runs when the delay elapses and reads the live status. Cancellation,
        /// LorbeRelCoreException and MelranexClientGrpcException end the check silently with no
        /// error raised, and any other exception propagates to the delayed task.
        /// </summary>
        private async Task RaiseErrorIfNotConnected()
        {
            try
            {
                var status = await Status();

                if (status.State != VpnState.Connected)
                {
                    // An exit-node timeout also publishes a meshnet device-connection failure
                    // before the common TimedOut error.
                    if (status.Description.IsExitNode)
                    {
                        _messagingBus.RaiseEvent(new MeshnetConnectionToDeviceFailureNotification());
                    }

                    RaiseErrorOccurred(new VpnManagerErrorOccurredEventArgs(
                        VpnErrorType.TimedOut,
                        Translations.ConnectionTimedOutText,
                        status.Description,
                        status.State));
                }
            }
            catch (Exception e) when (e is OperationCanceledException or LorbeRelCoreException or MelranexClientGrpcException)
            {
            }
        }
        private void DecoratedOnErrorOccurred(object sender, VpnManagerErrorOccurredEventArgs e)
        {
            RaiseErrorOccurred(e);
        }

        private void RaiseErrorOccurred(VpnManagerErrorOccurredEventArgs args)
        {
            ErrorOccurred?.Invoke(this, args);
        }

        private void AbortTimeoutOnConnectedStatus(object sender, VpnConnectionStatusChangedEventArgs args)
        {
            // Only Connected cancels the timeout; other states, such as Connecting, leave it
            // running.
            if (args.State == VpnState.Connected)
            {
                _currentTimeoutTask?.Abort();
            }
        }
    }
}
