/*
 * Wires the OpenVPN stack together and maps it onto IVpnManager. The constructor builds the client
 * chain, the management driver and the process driver, and shares one management driver whose
 * events feed this manager's status, error and bandwidth events. Connect runs the whole session,
 * and its task completes only when the session ends. Disconnect asks openvpn to stop and then
 * cancels the session held in _connectionCancellation, which is how it knows a session is active.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Liberation.Vpn.OpenVpn.Management;
using Liberation.Vpn.OpenVpn.Management.Interfaces;
using Liberation.Vpn.VPN;

namespace Liberation.Vpn.OpenVpn
{
    /// <summary>
    /// The VPN manager for the OpenVPN protocol: runs openvpn with the connection's config file
    /// and follows it over its management interface.
    /// </summary>
    public class OpenVpnManager : IVpnManager
    {
        private readonly IOpenVpnDriver _driver;
        private readonly IManagementInterfaceDriver _management;
        private readonly string _version = typeof(OpenVpnManager).Assembly.GetName().Version?.ToString();
        private CancellationTokenSource _connectionCancellation;
        private VpnConnection _connection;
        private ConnectionKeeper _connectionKeeper;
        /// <summary>
        /// Set by every raised error and cleared by Connect, so an error already reported
        /// suppresses the generic one raised when openvpn exits.
        /// </summary>
        private bool _errorReported;

        public OpenVpnManager(OpenVpnOptions options)
        {
            // The same driver instance is given to OpenVpnDriver and kept here, so Stop reaches
            // the session that Run opened.
            _management = new ManagementInterfaceDriver(
                new ResilientTcpManagementClient(new LoggingTcpManagementClient(new TcpManagementClient())),
                new ManagementStreamErrorsParser());
            _driver = new OpenVpnDriver(new OpenVpnOptionsProvider { Options = options }, new OpenVpnInputArgsValidator(),
                new OpenVpnConfigSecurityValidator(), new OpenVpnProcessHarness(), _management);
            _management.StateChanged += (state, ip) => SetStatus(new VpnStatus(state, _connection, assignedIpInformation: ip));
            _management.ErrorOccurred += RaiseError;
            _management.BandwidthReceived += bandwidth =>
            {
                Bandwidth = bandwidth;
                BandwidthReceived?.Invoke(this, new VpnBandwidthReceivedEventArgs(bandwidth));
            };
        }

        public VpnStatus Status { get; set; } = new VpnStatus();
        public Bandwidth Bandwidth { get; set; } = new Bandwidth();
        public bool SupportReconnect => false;
        public DateTime ConnectionInitiationTime { get; private set; }
        public long ConnectionCancelDuration { get; set; }

        public event EventHandler<VpnStatusChangedEventArgs> StatusChanged;
        public event EventHandler<VpnErrorOccuredEventArgs> ErrorOccured;
        public event EventHandler<VpnBandwidthReceivedEventArgs> BandwidthReceived;
        public event EventHandler<VpnAnalyticsEventArgs> AnalyticsEventRaised;
        public event EventHandler<VpnReconnectOnErrorOccurredEventArgs> VpnReconnectOnErrorOccurred;

        public Task Initialize() => Task.CompletedTask;

        public Task Deinitialize() => Disconnect();

        public async Task Connect(VpnConnection connection, CancellationToken cancellationToken)
        {
            // Linked to the caller's token so that Disconnect can cancel this session by itself;
            // the source is disposed when Connect returns.
            using var cancellation = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            _connectionCancellation = cancellation;
            _connection = connection;
            _errorReported = false;
            ConnectionInitiationTime = DateTime.Now;
            SetStatus(new VpnStatus(VpnState.Connecting, connection));
            var cancelWatch = new Stopwatch();
            // The stopwatch starts when cancellation is requested, so ConnectionCancelDuration
            // measures the time from the cancel to the finally below.
            using var registration = cancellation.Token.Register(cancelWatch.Start);
            try
            {
                await _driver.Run(connection, cancellation.Token);
                // openvpn closed the interface on its own.
                if (!cancellation.IsCancellationRequested && !_errorReported)
                {
                    RaiseError(new VpnManagerError(VpnErrorType.UnexpectedlyDroppedConnection, "OpenVPN process exited", null));
                }
            }
            catch (OperationCanceledException) when (cancellation.IsCancellationRequested)
            {
            }
            finally
            {
                if (cancellation.IsCancellationRequested)
                {
                    ConnectionCancelDuration = cancelWatch.ElapsedMilliseconds;
                }

                // Cleared before the source is disposed, so a later Disconnect returns early
                // instead of using it. Every path ends with the Disconnected status.
                _connectionCancellation = null;
                SetStatus(new VpnStatus(VpnState.Disconnected, connection));
            }
        }

        public async Task Reconnect(VpnConnection connection, CancellationToken cancellationToken)
        {
            // Disconnect only requests cancellation and returns without waiting for the earlier
            // Connect to finish.
            await Disconnect();
            await Connect(connection, cancellationToken);
        }

        public async Task Disconnect()
        {
            var cancellation = _connectionCancellation;
            if (cancellation == null)
            {
                return;
            }

            // SIGTERM is sent before cancelling so openvpn can exit by itself. The cancel then
            // ends the read loop, and the driver's finally waits for the process or kills it.
            // Disconnected is set by Connect's finally, not here.
            SetStatus(new VpnStatus(VpnState.Disconnecting, _connection));
            try
            {
                await _management.Stop();
            }
            catch (Exception)
            {
                // The interface is already gone; the process is stopped below.
            }

            cancellation.Cancel();
        }

        public void AttachConnectionKeeper(ConnectionKeeper keeper)
        {
            _connectionKeeper = keeper;
        }

        private void SetStatus(VpnStatus status)
        {
            Status = status;
            // Every status change, including the Connecting and Disconnected set by Connect,
            // raises StatusChanged with the assembly version.
            StatusChanged?.Invoke(this, new VpnStatusChangedEventArgs(status, _version, false, 0));
        }

        private void RaiseError(VpnManagerError error)
        {
            _errorReported = true;
            ErrorOccured?.Invoke(this, new VpnErrorOccuredEventArgs(error, _connection, Status.State, _version));
        }
    }
}
