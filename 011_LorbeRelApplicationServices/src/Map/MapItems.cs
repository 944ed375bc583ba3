/*
 * Defines the map pin model and the states it can show. A Pin keeps the raw server-group name for
 * matching and a display name that adds a translated suffix for virtual servers. SetState stores
 * the VPN state and collapses it into a map state.
 */
using System;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Geo;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;

namespace LorbeRel.Application.Services.Map;

public enum MapItemStates
{
    Disconnected,
    Connected,
    Connecting,

    // Members the application's map callers use
    Disconnecting,
    Passive,
    Default
}

public class Pin
{
    public Pin(ICountryServerGroup country, string name, bool isCity, Coordinates coordinates)
    {
        // OriginalName stays without the suffix because the pins service matches it against server
        // country and city names.
        DisplayName = country.IsVirtualServer ? name + " - " + TranslationKeys.VirtualServer.GetEnumValue() : name;
        OriginalName = name;
        Country = country;
        IsCity = isCity;
        Coordinates = coordinates;
    }

    public MapItemStates State { get; set; }
    public ICountryServerGroup Country { get; set; }
    public string DisplayName { get; set; }
    public string OriginalName { get; set; }
    public VpnState PinVpnState { get; set; }
    public bool IsCity { get; set; }
    public Coordinates Coordinates { get; }

    public void SetState(VpnState state)
    {
        PinVpnState = state;

        // Paused and Exited both show as Disconnected; any other VPN state throws, so a new VPN
        // state needs a case here.
        State = state switch
        {
            VpnState.Connected => MapItemStates.Connected,
            VpnState.Connecting => MapItemStates.Connecting,
            VpnState.Paused => MapItemStates.Disconnected,
            VpnState.Disconnected => MapItemStates.Disconnected,
            VpnState.Exited => MapItemStates.Disconnected,
            _ => throw new NotImplementedException()
        };
    }
}
