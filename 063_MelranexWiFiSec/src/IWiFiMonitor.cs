using System;
using Melranex.WiFiSec.EventArgs;

namespace Melranex.WiFiSec
{
    /// <summary>
    /// Tells when the machine joins or leaves a WiFi network.
    /// </summary>
    public interface IWiFiMonitor
    {
        event EventHandler<ConnectedEventArgs> Connected;
        event EventHandler<DisconnectedEventArgs> Disconnected;

        bool IsServiceAvailable { get; }

        string QueryInterfaceCurrentConnection(Guid interfaceId);
    }
}
