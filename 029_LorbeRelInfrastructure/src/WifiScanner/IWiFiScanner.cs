/*
 * Contract for listing WiFi interfaces and visible networks, either across all interfaces or for
 * one interface identified by GUID. It also turns networks into WiFiNetworkEvaluation results, for
 * a single network, by SSID, or in bulk. In addition, it reads the SSID an interface is currently
 * connected to, in both a plain form and a Try-pattern form, and reports whether the WiFi service
 * is available.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System;
using Melranex.WiFiSec;
using WiFiInterface = Melranex.WiFiSec.WiFiInterface;
using WiFiNetwork = Melranex.WiFiSec.WiFiNetwork;
using WiFiNetworkEvaluation = BrareVan.LorbeRel.WifiSec.WiFiNetworkEvaluation;

namespace LorbeRel.Infrastructure.WifiScanner;

public interface IWiFiScanner
{
    IReadOnlyList<WiFiInterface> GetInterfaces();

    Task<IReadOnlyList<WiFiNetwork>> GetNetworksOnInterface(Guid interfaceId);

    Task<IReadOnlyList<WiFiNetwork>> GetNetworks();

    WiFiNetworkEvaluation EvaluateNetwork(WiFiNetwork network);

    Task<IReadOnlyList<WiFiNetworkEvaluation>> EvaluateNetwork(string ssid);

    Task<IReadOnlyList<WiFiNetworkEvaluation>> EvaluateNetworks();

    Task<IReadOnlyList<WiFiNetworkEvaluation>> EvaluateNetworksOnInterface(WiFiInterface wiFiInterface);

    Task<IReadOnlyList<WiFiNetworkEvaluation>> EvaluateNetworkOnInterface(Guid interfaceId);

    Task<string> QueryInterfaceSsidCurrentConnection(Guid interfaceId);

    Task<(bool Success, string Ssid)> TryQueryInterfaceSsidCurrentConnection(Guid interfaceId);

    bool IsWifiServiceAvailable { get; }
}
