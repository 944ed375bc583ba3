// STAND-IN: the Windows Wi-Fi (WLAN) API this scanner wraps is not rebuilt here. It reports the
// Wi-Fi service as unavailable, finds no interfaces or networks and reads no SSID, so the trusted
// Wi-Fi and Wi-Fi security features treat the machine as not being on a readable Wi-Fi network.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LorbeRel.Core.Enums;
using WiFiInterface = Melranex.WiFiSec.WiFiInterface;
using WiFiNetwork = Melranex.WiFiSec.WiFiNetwork;
using WiFiNetworkEvaluation = BrareVan.LorbeRel.WifiSec.WiFiNetworkEvaluation;

namespace LorbeRel.Infrastructure.WifiScanner;

public sealed class WiFiScanner : IWiFiScanner
{
    public bool IsWifiServiceAvailable => false;

    public IReadOnlyList<WiFiInterface> GetInterfaces() => Array.Empty<WiFiInterface>();

    public Task<IReadOnlyList<WiFiNetwork>> GetNetworksOnInterface(Guid interfaceId) => NoNetworks();

    public Task<IReadOnlyList<WiFiNetwork>> GetNetworks() => NoNetworks();

    public WiFiNetworkEvaluation EvaluateNetwork(WiFiNetwork network) =>
        new() { Network = network, Evaluation = WiFiEvaluation.Unknown };

    public Task<IReadOnlyList<WiFiNetworkEvaluation>> EvaluateNetwork(string ssid) => NoEvaluations();

    public Task<IReadOnlyList<WiFiNetworkEvaluation>> EvaluateNetworks() => NoEvaluations();

    public Task<IReadOnlyList<WiFiNetworkEvaluation>> EvaluateNetworksOnInterface(WiFiInterface wiFiInterface) => NoEvaluations();

    public Task<IReadOnlyList<WiFiNetworkEvaluation>> EvaluateNetworkOnInterface(Guid interfaceId) => NoEvaluations();

    public Task<string> QueryInterfaceSsidCurrentConnection(Guid interfaceId) => Task.FromResult(string.Empty);

    public Task<(bool Success, string Ssid)> TryQueryInterfaceSsidCurrentConnection(Guid interfaceId) =>
        Task.FromResult((false, string.Empty));

    private static Task<IReadOnlyList<WiFiNetwork>> NoNetworks() =>
        Task.FromResult<IReadOnlyList<WiFiNetwork>>(Array.Empty<WiFiNetwork>());

    private static Task<IReadOnlyList<WiFiNetworkEvaluation>> NoEvaluations() =>
        Task.FromResult<IReadOnlyList<WiFiNetworkEvaluation>>(Array.Empty<WiFiNetworkEvaluation>());
}
