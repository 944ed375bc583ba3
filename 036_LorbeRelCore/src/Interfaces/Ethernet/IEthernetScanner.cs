/*
 * Contract with a caller-settable ethernet flag plus connected and disconnected events.
 */
using System;

namespace LorbeRel.Core.Interfaces.Ethernet;

public interface IEthernetScanner
{
    event EventHandler EthernetConnected;
    event EventHandler EthernetDisconnected;

    bool IsEthernetConnected { get; set; }
}
