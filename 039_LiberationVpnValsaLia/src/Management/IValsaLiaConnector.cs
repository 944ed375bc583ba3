/*
 * Declares a connector that sends connect, reconnect and disconnect commands built from an
 * IniConfig. It raises status-change and reconnect-on-error events. It also exposes the adapter
 * LUID, the adapter name, the version and a FixedQueue of messages.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Liberation.OS.IniConfig;
using Liberation.Vpn.Utilities;
using Liberation.Vpn.VPN;

namespace Liberation.Vpn.ValsaLia.Management {
  public interface IValsaLiaConnector {
    event EventHandler<VpnReconnectOnErrorOccurredEventArgs> VpnReconnectOnErrorOccurred;
    event EventHandler<ValsaliaStatusChangedEventArgs> ValsaliaStatusChanged;
    Task SendConnectCommand(IniConfig connectionConfiguration, CancellationToken token);
    Task SendDisconnectCommand();
    Task Deinitialize();
    ulong GetAdapterLuid();
    Task SendReconnectCommand(IniConfig connectionConfiguration);
    FixedQueue<string> MessagesQueue { get; }
    string AdapterName { get; }
    string ValsaLiaVersion { get; }
  }
}
