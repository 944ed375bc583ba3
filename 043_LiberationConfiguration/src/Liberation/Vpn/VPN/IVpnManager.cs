/*
 * Declares what every tunnel implementation offers the service: settable status and bandwidth
 * figures, events for status changes, errors, bandwidth, analytics and reconnect-on-error, and
 * calls to initialize, connect, reconnect, disconnect and deinitialize.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Liberation.Vpn.VPN
{
    /// <summary>
    /// One tunnel implementation as the service drives it.
    /// </summary>
    public interface IVpnManager
    {
        /// <summary>
        /// A VpnStatus pairs the VpnState with the connection it concerns; its IsReconnecting is
        /// true only when SecondConnection is set.
        /// </summary>
        VpnStatus Status { get; set; }
        Bandwidth Bandwidth { get; set; }
        bool SupportReconnect { get; }
        DateTime ConnectionInitiationTime { get; }
        long ConnectionCancelDuration { get; set; }

        event EventHandler<VpnStatusChangedEventArgs> StatusChanged;
        event EventHandler<VpnErrorOccuredEventArgs> ErrorOccured;
        event EventHandler<VpnBandwidthReceivedEventArgs> BandwidthReceived;
        event EventHandler<VpnAnalyticsEventArgs> AnalyticsEventRaised;
        event EventHandler<VpnReconnectOnErrorOccurredEventArgs> VpnReconnectOnErrorOccurred;

        Task Initialize();
        /// <summary>
        /// Completes only when the connection ends, after the token is cancelled.
        /// </summary>
        Task Connect(VpnConnection connection, CancellationToken cancellationToken);
        Task Reconnect(VpnConnection connection, CancellationToken cancellationToken);
        Task Disconnect();
        Task Deinitialize();
        void AttachConnectionKeeper(ConnectionKeeper keeper);
    }
}
