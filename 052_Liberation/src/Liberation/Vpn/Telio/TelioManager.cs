/*
 * Implements the VPN manager on top of a telio connector, turning connector state changes and its
 * own connect steps into StatusChanged events. Connect reports Connecting, asks the connector to
 * connect, and then waits until its token is cancelled before it disconnects. Reconnect connects
 * without that wait. Every status change goes through ChangeStatus, which fires only when the
 * state really differs. Errors are passed, together with the queued telio messages, to the error
 * handler before ErrorOccured is raised.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using DraviRel.Telio.Common;
using Liberation.Vpn.Telio.Handlers;
using Liberation.Vpn.Telio.Management.Interfaces;
using Liberation.Vpn.VPN;

namespace Liberation.Vpn.Telio
{
    /// <summary>
    /// The VPN manager over telio: the VPN server is telio's exit node.
    /// </summary>
    public class TelioManager : IVpnManager
    {
        private readonly ITelioConnector _telioConnector;
        private readonly IHandleTelioErrors _handleTelioErrors;
        private readonly ITelioMessageQueue _telioMessageQueue;
        /// <summary>
        /// The version of the assembly that declares ITelio, reported with every status and error
        /// event; it is null when that assembly has no version.
        /// </summary>
        private readonly string _version = typeof(ITelio).Assembly.GetName().Version?.ToString();
        /// <summary>
        /// Makes the compare-and-set of Status in ChangeStatus a single step, so two callers cannot
        /// both see the old state and both raise StatusChanged.
        /// </summary>
        private readonly object _lock = new object();
        private ConnectionKeeper _connectionKeeper;

        public TelioManager(ITelioConnector telioConnector, IHandleTelioErrors handleTelioErrors,
            ITelioMessageQueue telioMessageQueue, ITelioAnalytics telioAnalytics)
        {
            _telioConnector = telioConnector;
            _handleTelioErrors = handleTelioErrors;
            _telioMessageQueue = telioMessageQueue;
            telioAnalytics.AnalyticsEventRaised += (_, e) => AnalyticsEventRaised?.Invoke(this, e);
            // Connector state changes keep the current connection and pass the adapter LUID on to
            // the event.
            _telioConnector.StateChanged += (state, luid) => ChangeStatus(new VpnStatus(state, Status.Connection), luid);
        }

        public VpnStatus Status { get; set; } = new VpnStatus();
        public Bandwidth Bandwidth { get; set; }
        public bool SupportReconnect => true;
        public DateTime ConnectionInitiationTime { get; private set; }
        public long ConnectionCancelDuration { get; set; }

        public event EventHandler<VpnStatusChangedEventArgs> StatusChanged;
        public event EventHandler<VpnErrorOccuredEventArgs> ErrorOccured;
        public event EventHandler<VpnBandwidthReceivedEventArgs> BandwidthReceived;
        public event EventHandler<VpnAnalyticsEventArgs> AnalyticsEventRaised;
        public event EventHandler<VpnReconnectOnErrorOccurredEventArgs> VpnReconnectOnErrorOccurred;

        public Task Initialize() => Task.CompletedTask;

        public Task Deinitialize() => Task.CompletedTask;

        public async Task Connect(VpnConnection connection, CancellationToken cancellationToken)
        {
            try
            {
                AnalyticsEventRaised?.Invoke(this, new VpnAnalyticsEventArgs(LiberationVpnAnalyticsEventType.ConnectInvoked, "TelioConnect"));
                ConnectionInitiationTime = DateTime.UtcNow;
                ChangeStatus(new VpnStatus(VpnState.Connecting, connection));
                await _telioConnector.Connect(connection.VpnConfig, cancellationToken);
                // Connect completes when the token is cancelled, after the exit node is left.
                await Task.Delay(Timeout.Infinite, cancellationToken).ContinueWith(_ => { });
                // The empty continuation turns the cancelled delay into a normally completed task.
                // Cancellation therefore reaches these disconnect steps instead of throwing into
                // the catch below.
                ChangeStatus(new VpnStatus(VpnState.Disconnecting, connection));
                await _telioConnector.Disconnect();
                ChangeStatus(new VpnStatus(VpnState.Disconnected, connection));
            }
            catch (Exception e)
            {
                // Any failure, including one from Disconnect, is reported first and only then does
                // the status go to Disconnected. The state carried by the error event is therefore
                // the one from before that change.
                RaiseError(e, connection);
                ChangeStatus(new VpnStatus(VpnState.Disconnected, connection));
            }
        }

        public async Task Reconnect(VpnConnection connection, CancellationToken cancellationToken)
        {
            try
            {
                // The Reconnecting status carries the current connection as well as the new one.
                // The connector is asked to connect with the new config, and the method returns
                // without waiting for cancellation.
                ChangeStatus(new VpnStatus(VpnState.Reconnecting, connection, Status.Connection));
                // telio switches exit node in place.
                await _telioConnector.Connect(connection.VpnConfig, cancellationToken);
            }
            catch (Exception e)
            {
                RaiseError(e, connection);
                ChangeStatus(new VpnStatus(VpnState.Disconnected, connection));
            }
        }

        /// <summary>
        /// Only reports Disconnected, and only when a connection is recorded; with no connection,
        /// no event is raised.
        /// </summary>
        public Task Disconnect()
        {
            // The tunnel itself is left when the token given to Connect is cancelled.
            if (Status.HasConnectionValue)
            {
                ChangeStatus(new VpnStatus(VpnState.Disconnected, Status.Connection));
            }

            return Task.CompletedTask;
        }

        public void AttachConnectionKeeper(ConnectionKeeper keeper)
        {
            _connectionKeeper = keeper;
        }

        /// <summary>
        /// Drops changes that keep the same state. For example, Connecting followed by another
        /// Connecting raises one event, and the second status object, with its connection, is
        /// discarded. When the caller gives no LUID, 0 is sent.
        /// </summary>
        private void ChangeStatus(VpnStatus status, ulong adapterLuid = 0)
        {
            lock (_lock)
            {
                if (Status.State != status.State)
                {
                    Status = status;
                    StatusChanged?.Invoke(this, new VpnStatusChangedEventArgs(status, _version, false, adapterLuid));
                }
            }
        }

        private void RaiseError(Exception exception, VpnConnection connection)
        {
            // The queue's messages are joined one per line and given to the error handler along
            // with the exception; the handler's result and the current state go into the event.
            var error = _handleTelioErrors.Handle(exception, string.Join(Environment.NewLine, _telioMessageQueue.Messages.GetElements()));
            ErrorOccured?.Invoke(this, new VpnErrorOccuredEventArgs(error, connection, Status.State, _version));
        }
    }
}
