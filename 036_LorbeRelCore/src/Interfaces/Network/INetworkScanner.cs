/*
 * Tracks the connected network type and raises events on network changes or Wi-Fi connection;
 * CheckNetworkAdapters takes a notify flag.
 */
using System;
using LorbeRel.Core.Models.CurrentNetwork;

namespace LorbeRel.Core.Interfaces.Network;

public interface INetworkScanner
{
    event EventHandler<NetworkChangedEventArgs> NetworkChanged;
    event EventHandler WifiConnected;
    NetworkType ConnectedNetworkType { get; }

    void CheckNetworkAdapters(bool notify);
}
