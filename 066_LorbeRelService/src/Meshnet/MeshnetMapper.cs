/*
 * Converts the VPN library's meshnet status, meshnet state and VPN state enums to the service's
 * own enums with hand-written switches. Values are paired by matching names, and any value not
 * listed throws ArgumentOutOfRangeException rather than being guessed. The Mapperly attribute sets
 * by-name, case-sensitive enum mapping for the mappings it generates.
 */
using Riok.Mapperly.Abstractions;
using System;
using EnumsVpn = Liberation.Vpn.VPN;
using EnumsMeshnet = Liberation.Vpn.Meshnet.Enums;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Service.Meshnet;

[Mapper(EnumMappingStrategy = EnumMappingStrategy.ByName, EnumMappingIgnoreCase = false)]
internal static partial class MeshnetMapper
{
    /// <summary>
    /// Only Success and Failure are handled, and any other library status throws.
    /// </summary>
    public static MeshnetReturnStatus Map(EnumsMeshnet.MeshnetReturnStatus libMeshnetReturnStatus) =>
        libMeshnetReturnStatus switch
        {
            EnumsMeshnet.MeshnetReturnStatus.Success => MeshnetReturnStatus.Success,
            EnumsMeshnet.MeshnetReturnStatus.Failure => MeshnetReturnStatus.Failure,
            _ => throw new ArgumentOutOfRangeException(nameof(libMeshnetReturnStatus), libMeshnetReturnStatus,
                "The value of enum MeshnetReturnStatus is not supported")
        };

    /// <summary>
    /// The four listed states map one to one, and a state added to the library enum throws here
    /// until a case is written for it.
    /// </summary>
    public static MeshnetState Map(EnumsMeshnet.MeshnetState liberationMeshnetState) =>
        liberationMeshnetState switch
        {
            EnumsMeshnet.MeshnetState.Disabled => MeshnetState.Disabled,
            EnumsMeshnet.MeshnetState.VPNDisabledMeshnetEnabled => MeshnetState.VPNDisabledMeshnetEnabled,
            EnumsMeshnet.MeshnetState.VPNConnectingMeshnetEnabled => MeshnetState.VPNConnectingMeshnetEnabled,
            EnumsMeshnet.MeshnetState.VPNConnectedMeshnetEnabled => MeshnetState.VPNConnectedMeshnetEnabled,
            _ => throw new ArgumentOutOfRangeException(nameof(liberationMeshnetState), liberationMeshnetState,
                "The value of enum MeshnetState is not supported")
        };

    /// <summary>
    /// All four VPN states, Reconnecting included, are covered, and any other value throws, so
    /// callers must pass only these states.
    /// </summary>
    public static VpnState Map(EnumsVpn.VpnState lierationVpnState) =>
        lierationVpnState switch
        {
            EnumsVpn.VpnState.Disconnected => VpnState.Disconnected,
            EnumsVpn.VpnState.Connecting => VpnState.Connecting,
            EnumsVpn.VpnState.Reconnecting => VpnState.Reconnecting,
            EnumsVpn.VpnState.Connected => VpnState.Connected,
            _ => throw new ArgumentOutOfRangeException(nameof(lierationVpnState), lierationVpnState,
                "The value of enum VpnState is not supported")
        };
}
