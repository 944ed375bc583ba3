/*
 * Adapts a connector to IVpnManager. Connect sends the connect command, then polls the
 * cancellation token every 500 ms and sends a disconnect once it is cancelled. Status codes
 * reported by the connector are mapped to VpnState values and re-raised through StatusChanged, and
 * ChangeStatus raises only when the state actually changes, unless forced. Reconnect-worthy errors
 * from the connector are forwarded upward at most three times per successful connect, and
 * _reconnectStarted blocks duplicates until Reconnect finishes. Failures in Connect or Reconnect
 * are reported through ErrorOccured and end in a Disconnected status.
 */
namespace Liberation.Vpn.ValsaLia.WinTun;

using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Logging;
using ValsaLia.WinTun.Logging;
using ValsaLia.WinTun.Management;
using Shared;
using VPN;

public class ValsaLiaManager : IVpnManager
{
    /// <summary>
    /// Cap on forwarded RequiresApiReconnect errors; the counter is reset to zero after each
    /// successful SendConnectCommand in Connect.
    /// </summary>
    private const int MaxReconnectAmmountInOneConnection = 3;
    private readonly IValsaLiaConnector _valsaLiaConnector;
    private readonly ILog _log = LogProvider.GetCurrentClassLogger();
    /// <summary>
    /// Guards the compare-and-set of Status and the StatusChanged raise inside ChangeStatus.
    /// </summary>
    private object _lock = new object();
    private ConnectionKeeper _connectionKeeper;
    /// <summary>
    /// Set when a reconnect request is forwarded and cleared after the reconnect attempt returns or fails.
    /// Errors arriving in between are not forwarded again.
    /// </summary>
    private bool _reconnectStarted;
    /// <summary>
    /// Counts reconnect requests forwarded since the last successful connect; compared against
    /// MaxReconnectAmmountInOneConnection.
    /// </summary>
    private int _howManyTimesReconnected;

    public VpnStatus Status { get; set; } = new VpnStatus();

    /// <summary>
    /// Builds a ValsaLiaConnector from the adapter name only; the other option values are not read
    /// here.
    /// </summary>
    public ValsaLiaManager(ValsaLiaOptions options, ValsaLiaBase valsaLiaBase) : this(
        new ValsaLiaConnector(options.AdapterName, valsaLiaBase))
    {
    }

    /// <summary>
    /// The connector's handlers are attached once here and are not detached anywhere in this class.
    /// </summary>
    public ValsaLiaManager(IValsaLiaConnector valsaLiaConnector)
    {
        _valsaLiaConnector = valsaLiaConnector;
        _valsaLiaConnector.VpnReconnectOnErrorOccurred += OnVpnReconnectOnErrorOccurred;
        _valsaLiaConnector.ValsaliaStatusChanged += ValsaliaStatusChanged;
    }

    public void AttachConnectionKeeper(ConnectionKeeper keeper)
    {
        _connectionKeeper = keeper;
    }

    public event EventHandler<VpnStatusChangedEventArgs> StatusChanged;
    public event EventHandler<VpnErrorOccuredEventArgs> ErrorOccured;
    public event EventHandler<VpnBandwidthReceivedEventArgs> BandwidthReceived;
    public event EventHandler<VpnAnalyticsEventArgs> AnalyticsEventRaised;
    public event EventHandler<VpnReconnectOnErrorOccurredEventArgs> VpnReconnectOnErrorOccurred;
    public event EventHandler<InitializeFinishedEventArgs> ValsaliaInitializeFinished;
    public Bandwidth Bandwidth { get; set; }
    public bool SupportReconnect => true;
    public DateTime ConnectionInitiationTime { get; private set; }
    public long ConnectionCancelDuration { get; set; }

    public async Task Connect(VpnConnection connection, CancellationToken cancellationToken)
    {
        try
        {
            AnalyticsEventRaised?.Invoke(this,
                new VpnAnalyticsEventArgs(LiberationVpnAnalyticsEventType.ConnectInvoked, "LiberationConnect"));
            // Status becomes Connecting, carrying the IP parsed from the config's Address line,
            // before the connect command is sent.
            ChangeStatusWithAssignedIp(VpnState.Connecting, connection);
            ConnectionInitiationTime = DateTime.UtcNow;
            await _valsaLiaConnector.SendConnectCommand(connection.VpnConfig, cancellationToken);
            // Raised only after SendConnectCommand completes without throwing.
            ValsaliaInitializeFinished?.Invoke(this,
                new InitializeFinishedEventArgs(true, "0", _valsaLiaConnector.ValsaLiaVersion));
            _howManyTimesReconnected = 0;
            // Connect does not return until cancellation is observed, so the caller's task stays
            // pending for the whole session.
            await WaitForDisconnect(cancellationToken);
        }
        catch (Exception e)
        {
            _log.ErrorException("ValsaLiaManager: Failed to connect " + e.Message, e);
            // Non-ValsaLia exceptions are reported as AuthenticationFailure. The connector's
            // queued messages are attached, one per line.
            RaiseVpnManagerError(new VpnManagerError((e as ValsaLiaFailedException)?.VpnErrorType ?? VpnErrorType.AuthenticationFailure, e.Message, _valsaLiaConnector.MessagesQueue.GetElements().Join(Environment.NewLine)), connection, _valsaLiaConnector.ValsaLiaVersion);
            ChangeStatus(new VpnStatus(VpnState.Disconnected, connection));
        }
    }

    public async Task Reconnect(VpnConnection connection, CancellationToken cancellationToken)
    {
        try
        {
            AnalyticsEventRaised?.Invoke(this,
                new VpnAnalyticsEventArgs(LiberationVpnAnalyticsEventType.ConnectInvoked,
                    "LiberationReconnect"));
            // Each of the three steps changes the state, so ChangeStatus raises StatusChanged for
            // all three in turn: Disconnected, then Connecting, then Reconnecting.
            ChangeStatus(new VpnStatus(VpnState.Disconnected, Status.Connection, connection));
            ChangeStatusWithAssignedIp(VpnState.Connecting, connection);
            ChangeStatusWithAssignedIp(VpnState.Reconnecting, connection, Status.Connection);
            await _valsaLiaConnector.SendReconnectCommand(connection.VpnConfig);
            // Clearing the flag lets the next RequiresApiReconnect error be forwarded again, still
            // subject to the counter.
            _reconnectStarted = false;
        }
        catch (Exception e)
        {
            _log.ErrorException("ValsaLiaManager: Failed to reconnect " + e.Message, e);
            _reconnectStarted = false;
            RaiseVpnManagerError(new VpnManagerError((e as ValsaLiaFailedException)?.VpnErrorType ?? VpnErrorType.AuthenticationFailure, e.Message, _valsaLiaConnector.MessagesQueue.GetElements().Join(Environment.NewLine)), connection, _valsaLiaConnector.ValsaLiaVersion);
            ChangeStatus(new VpnStatus(VpnState.Disconnected, connection));
        }
    }

    public Task Deinitialize()
    {
        return _valsaLiaConnector.Deinitialize();
    }

    /// <summary>
    /// On cancellation this moves to Disconnecting and awaits the disconnect command; it never sets
    /// Disconnected itself.
    /// </summary>
    private async Task WaitForDisconnect(CancellationToken cancellationToken)
    {
        while (true)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                _log.Info("ValsaLiaManager: Connection cancelled");
                ChangeStatus(new VpnStatus(VpnState.Disconnecting, Status.Connection));
                await _valsaLiaConnector.SendDisconnectCommand();
                return;
            }

            await Task.Delay(500);
        }
    }

    /// <summary>
    /// Only updates local status; no command reaches the connector. If the state is already
    /// Disconnected, nothing is raised.
    /// </summary>
    public Task Disconnect()
    {
        if (Status != null && Status.HasConnectionValue)
        {
            ChangeStatus(new VpnStatus(VpnState.Disconnected, Status.Connection));
        }

        return Task.CompletedTask;
    }

    private void ChangeStatus(VpnStatus vpnStatus, bool forceRaise = false, bool forceFixLeaks = false, ulong adapterLuid = 0)
    {
        lock (_lock)
        {
            // A new status with the same State as the current one is dropped, even if its
            // connection or IP differ, unless forceRaise is set.
            if (Status?.State != vpnStatus.State || forceRaise)
            {
                Status = vpnStatus;
                _log.Info($"ValsaLiaManager: Raising state change {vpnStatus.State}");
                StatusChanged?.Invoke(this, new VpnStatusChangedEventArgs(vpnStatus, _valsaLiaConnector.ValsaLiaVersion, forceFixLeaks, adapterLuid));
            }
        }
    }

    private void ChangeStatusWithAssignedIp(VpnState vpnState, VpnConnection connection, VpnConnection secondConnection = null, bool forceRaise = false, bool forceFixLeaks = false, ulong adapterLuid = 0)
    {
        // IP information is parsed only for active states; Disconnected and Disconnecting statuses
        // carry null.
        var ipInformation = (vpnState != VpnState.Disconnected && vpnState != VpnState.Disconnecting) ? GetAssignedIpInformation(connection.VpnConfig) : null;
        var vpnStatus = new VpnStatus(vpnState, connection, secondConnection, ipInformation);
        ChangeStatus(vpnStatus, forceRaise, forceFixLeaks, adapterLuid);
    }

    private void RaiseVpnManagerError(VpnManagerError vpnManagerError, VpnConnection connection, string valsaLiaVersion)
    {
        // Reports Status.State as it is at raise time, which is before the callers switch to
        // Disconnected.
        ErrorOccured?.Invoke(this, new VpnErrorOccuredEventArgs(vpnManagerError, connection, Status.State, valsaLiaVersion));
    }

    private AssignedIpInformation GetAssignedIpInformation(string vpnConfig)
    {
        try
        {
            var configurationLines = vpnConfig.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            // Takes the first line that begins with "Address", ignoring case; a line with leading
            // whitespace does not match.
            var addressLine = configurationLines.FirstOrDefault(line => line.StartsWithIgnoringCase("Address"));

            if (addressLine == null)
            {
                _log.Error("Failed to get ValsaLia IP information, because addressLine is null");
                return null;
            }

            var lineWithValue = addressLine.Split(new[] { '=', '/' });
            var ipString = lineWithValue[1].Trim();
            var ipv4Address = IPAddress.Parse(ipString);

            return new AssignedIpInformation(ipv4Address, null);
        }
        catch (Exception e)
        {
            _log.Error("Failed to get ValsaLia IP information. " + e);
            return null;
        }
    }

    private void OnVpnReconnectOnErrorOccurred(object sender, VpnReconnectOnErrorOccurredEventArgs e)
    {
        // Forwarding requires the Connected state, no reconnect in flight and fewer than three
        // earlier forwards. On this path only RequiresApiReconnect is forwarded, and every other
        // type is ignored.
        if (Status?.State == VpnState.Connected && !_reconnectStarted && _howManyTimesReconnected < MaxReconnectAmmountInOneConnection)
        {
            switch (e.VpnReconnectErrorType)
            {
                case VpnReconnectErrorType.RequiresApiReconnect:
                {
                    _log.Info("ValsaLia returned known error, calling reconnect. Error: " + e.ErrorText);
                    _reconnectStarted = true;
                    _howManyTimesReconnected++;
                    VpnReconnectOnErrorOccurred?.Invoke(this, e);
                    break;
                }
                case VpnReconnectErrorType.Unsecured:
                case VpnReconnectErrorType.UnknownAt291:
                case VpnReconnectErrorType.Unknown:
                case VpnReconnectErrorType.Kill:
                default:
                    break;
            }
        }
        else
        {
            // When those conditions fail, for example while Connecting or after the third
            // reconnect, only Unsecured errors are passed on.
            switch (e.VpnReconnectErrorType)
            {
                case VpnReconnectErrorType.Unsecured:
                    VpnReconnectOnErrorOccurred?.Invoke(this, e);
                    break;
            }
        }
    }

    private void ValsaliaStatusChanged(object sender, ValsaliaStatusChangedEventArgs e)
    {
        // Keeps the current connection and follows the connector's state, passing the adapter LUID
        // through to listeners.
        ChangeStatusWithAssignedIp(ResolveVpnState(e.Status), Status.Connection, null, false, false, e.AdapterLuid);
    }

    /// <summary>
    /// 1 maps to Reconnecting, 2 to Connected, and every other value, including 0, to Disconnected.
    /// </summary>
    private VpnState ResolveVpnState(int state)
    {
        switch (state)
        {
            case 1:
            {
                return VpnState.Reconnecting;
            }
            case 2:
            {
                return VpnState.Connected;
            }
            default:
            {
                return VpnState.Disconnected;
            }
        }
    }

    /// <summary>
    /// Needs no setup; completes immediately.
    /// </summary>
    public Task Initialize()
    {
        return Task.CompletedTask;
    }
}
