/*
 * Declares the NAT's seams: a clock, a running configuration, and a builder. The builder has
 * routing options, starts a configuration from a driver path or from an optional existing one, and
 * switches routing per adapter name. A configuration holds client addresses and per-client rights,
 * and sets its target device either directly or from whether the VPN is on.
 */
using System;
using System.Net;
using LorbeRel.Nat.Entities;
using LorbeRel.Nat.Mapping;

namespace LorbeRel.Nat.Interfaces
{
    public interface ITimeProvider
    {
        DateTime Now { get; }
    }

    public interface INatConfiguration
    {
        RouteMapping Routing { get; }
        IPAddress[] Clients { get; set; }
        void Stop();
        void SetTargetDevice(bool isVpnOn);
        void SetTargetDevice(TargetDevice targetDevice);
        void SetClientsRights(IPAddress clientIp, ClientRights clientRights);
        ClientRights GetClientRights(IPAddress address);
    }

    public interface INatBuilder
    {
        RoutingOptions Options { get; }
        INatConfiguration StartFromPath(string driverPath);
        INatConfiguration Start(INatConfiguration optionalConfiguration = null);
        void EnableAdapterRouting(string adapterName);
        void DisableAdapterRouting(string adapterName);
    }
}
