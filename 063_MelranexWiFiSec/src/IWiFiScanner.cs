using System;
using System.Collections.Generic;

namespace Melranex.WiFiSec
{
    /// <summary>
    /// An interface that collects and evaluates WiFi connections.
    /// </summary>
    public interface IWiFiScanner
    {
        /// <summary>
        /// Returns a list of the WiFi adapters of the current machine.
        /// </summary>
        /// <returns>A list of WiFi adapters. May be empty if no adapter can be found.</returns>
        IReadOnlyList<WiFiInterface> GetInterfaces();

        /// <summary>
        /// Initializes a list of WiFi networks that are connected to, or in range of, the specified adapter.
        /// </summary>
        /// <param name="interfaceId">The specific adapter to scan.</param>
        /// <returns>A list of WiFi networks. May be empty if no network can be found.</returns>
        IReadOnlyList<WiFiNetwork> GetNetworksOnInterface(Guid interfaceId);

        /// <summary>
        /// Returns a list of WiFi networks that are in the proximity of all WiFi adapters.
        /// </summary>
        /// <returns>A list of WiFi networks. May be empty if no network can be found.</returns>
        IReadOnlyList<WiFiNetwork> GetNetworks();

        /// <summary>
        /// Evaluates a specified WiFi network.
        /// </summary>
        /// <returns>An object that represents the evaluation and security level of the network.</returns>
        WiFiNetworkEvaluation EvaluateNetwork(WiFiNetwork network);

        /// <summary>
        /// Evaluates the WiFi networks that are in the proximity of all WiFi adapters and have the specified SSID.
        /// </summary>
        /// <param name="ssid">The SSID of the network.</param>
        /// <returns>A list of WiFi network evaluations and their result.</returns>
        IReadOnlyList<WiFiNetworkEvaluation> EvaluateNetwork(string ssid);

        /// <summary>
        /// Returns a list of WiFi network results that are in the proximity of all WiFi adapters.
        /// </summary>
        /// <returns>A list of WiFi network evaluations and their result.</returns>
        IReadOnlyList<WiFiNetworkEvaluation> EvaluateNetworks();

        /// <summary>
        /// Returns a list of WiFi network results that are in the proximity and connected to or with the specified WiFi adapter.
        /// </summary>
        /// <returns>A list of WiFi network evaluations and their result.</returns>
        IReadOnlyList<WiFiNetworkEvaluation> EvaluateNetworksOnInterface(WiFiInterface wiFiInterface);

        /// <summary>
        /// Returns a list of WiFi network results that are in the proximity and connected to or with the specified WiFi adapter.
        /// </summary>
        /// <returns>A list of WiFi network evaluations and their result.</returns>
        IReadOnlyList<WiFiNetworkEvaluation> EvaluateNetworkOnInterface(Guid interfaceId);

        /// <summary>
        /// Reports the current connection of the adapter with the given id as a string. The
        /// interface fixes neither the form of that string nor what it holds when the adapter is
        /// not connected or the id matches no adapter.
        /// </summary>
        string QueryInterfaceCurrentConnection(Guid interfaceId);

        /// <summary>
        /// Says whether the system's wireless service is available. No other member here is tied to
        /// this value, so how the listing and evaluation methods behave while it is false is left
        /// to each implementation.
        /// </summary>
        bool IsWifiServiceAvailable { get; }
    }
}
