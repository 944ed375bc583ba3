/*
 * Groups the auto-connect, auto-disconnect, untrusted Wi-Fi prompt and trusted Wi-Fi manager
 * parts, plus one asynchronous call that connects or disconnects based on Wi-Fi trust.
 */
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.AutoDisconnect;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.TrustedWifi
{
    public interface ITrustedWifiConnectionsService
    {
        IAutoConnector AutoConnector { get; }

        IAutoDisconnector AutoDisconnector { get; }

        IAutoConnectOnUntrustedWifiMessageBoxes AutoConnectOnUntrustedWifiMessageBoxes { get; }

        ITrustedWifiManager TrustedWifiManager { get; }

        Task ConnectOrDisconnectDependingIfTrustedWifi();
    }
}
