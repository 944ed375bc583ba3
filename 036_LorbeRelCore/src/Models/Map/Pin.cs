/*
 * Pin represents a map location for a country server group, either a country or a city, and tracks
 * its VPN state. The constructor builds the display name once, appending a translated smart route
 * suffix when the group is virtual, and keeps the untranslated name separately. SetState stores
 * the raw VPN state and then maps it onto a map item state. PinStateChangedEventArgs wraps a pin
 * so a change can be passed to event handlers.
 */
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Geo;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;
using LorbeRel.Application.Localization.Extensions;
using System;

namespace LorbeRel.Core.Models.Map;

public class Pin
{
    public MapItemStates State { get; set; }

    public ICountryServerGroup Country { get; set; }

    // To avoid generating it each time it's requested, generate it once only.
    public string DisplayName { get; set; }

    // Used to determine server to connect to, has to be original name, since text is translatable
    public string OriginalName { get; set; }

    public VpnState PinVpnState { get; set; }

    public bool IsCity { get; set; }

    /// <summary>
    /// Getter-only, so only the constructor sets it.
    /// </summary>
    public Coordinates Coordinates { get; }

    public Pin(ICountryServerGroup country, string name, bool isCity, Coordinates coordinates)
    {
        // For example, a name "X" on a virtual group becomes "X - " followed by the translated
        // SmartRoute text; a null country throws here.
        DisplayName = country.IsVirtualServer ? $"{name} - {TranslationKeys.SmartRoute.GetEnumValue()}" : name;
        OriginalName = name;
        Country = country;
        IsCity = isCity;
        Coordinates = coordinates;
    }

    public void SetState(VpnState state)
    {
        PinVpnState = state;
        // FindingServer and Disconnecting both show as Disconnected; any other VpnState throws
        // NotImplementedException after PinVpnState has already been overwritten.
        State = state switch
        {
            VpnState.Connected => MapItemStates.Connected,
            VpnState.Connecting => MapItemStates.Connecting,
            VpnState.FindingServer => MapItemStates.Disconnected,
            VpnState.Disconnecting => MapItemStates.Disconnected,
            VpnState.Disconnected => MapItemStates.Disconnected,
            _ => throw new NotImplementedException(),
        };
    }
}

public class PinStateChangedEventArgs : EventArgs
{
    public PinStateChangedEventArgs(Pin pin)
    {
        Pin = pin;
    }

    public Pin Pin { get; }
}
