using System;
using System.Threading;
using System.Threading.Tasks;
using Liberation.Vpn.Utilities;
using Liberation.Vpn.VPN;

namespace Liberation.Vpn.ValsaLia.WinTun.Management
{
    /// <summary>
    /// Controls the secure tunnel; the connect, reconnect and disconnect tasks can fault with
    /// ValsaLiaFailedException.
    /// </summary>
    public interface IValsaLiaConnector
    {
        event EventHandler<VpnReconnectOnErrorOccurredEventArgs> VpnReconnectOnErrorOccurred;

        event EventHandler<ValsaliaStatusChangedEventArgs> ValsaliaStatusChanged;

        /// <summary>
        /// Cancellation only applies while waiting to start a connect, not once the native call is
        /// running.
        /// </summary>
        Task SendConnectCommand(string connectionConfiguration, CancellationToken token);

        Task SendDisconnectCommand();

        Task Deinitialize();

        /// <summary>
        /// Returns 0 when there is no adapter or the lookup fails.
        /// </summary>
        ulong GetAdapterLuid();

        Task SendReconnectCommand(string connectionConfiguration);

        /// <summary>
        /// Queue of last messages.
        /// </summary>

        FixedQueue<string> MessagesQueue { get; }

        string AdapterName { get; }

        string ValsaLiaVersion { get; }
    }
}
