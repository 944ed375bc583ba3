using LorbeRel.Core.Models.NetworkAdapter;
using AssignedIpInformation = global::Liberation.Vpn.VPN.AssignedIpInformation;
using PacketDivertSplitTunnelingSettings = global::Liberation.PacketDivert.Models.SplitTunnelingSettings;

namespace LorbeRel.Service.SplitTunneling;

/// <summary>
/// Builds the driver's split tunnelling settings from the stored ones and the current addresses.
/// </summary>
public interface ISplitTunnelingSettingsProvider
{
    /// <summary>
    /// The client app that asked for the settings; selective mode routes it through the VPN too.
    /// </summary>
    string? CurrentRunningClientApp { get; set; }

    PacketDivertSplitTunnelingSettings CreateSplitTunnelingLiberationSettings(
        NetworkAdapterInformation lastMainAdapterInfo,
        Contracts.Models.Settings.SplitTunnelingSettings serviceSettings,
        AssignedIpInformation assignedIpInformation);
}
