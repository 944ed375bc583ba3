/*
 * Translates stored split tunnelling values into the packet divert driver's enums through two
 * static Map overloads, picked by the argument's type. Each is a stateless switch, and any value
 * without an arm throws ArgumentOutOfRangeException instead of falling back to a default.
 */
using System;
using LorbeRel.Core.SplitTunneling;
using SettingsAppType = LorbeRel.Core.Models.Settings.AppType;
using PacketDivertAppType = global::Liberation.PacketDivert.Models.AppType;
using PacketDivertSplitTunnelingMode = global::Liberation.PacketDivert.Models.SplitTunnelingMode;

namespace LorbeRel.Service.SplitTunneling;

/// <summary>
/// Maps the stored split tunnelling values onto the packet divert driver's.
/// </summary>
internal static class SplitTunnelingMapper
{
    /// <summary>
    /// Native apps are matched by path; hosted services and web apps by path and command line.
    /// </summary>
    public static PacketDivertAppType Map(SettingsAppType appType)
    {
        // Four stored types fold onto two driver types: AppxPackage goes as Native and Pwa as
        // BackgroundService. A new AppType member needs an arm here or mapping it throws.
        return appType switch
        {
            SettingsAppType.Native => PacketDivertAppType.Native,
            SettingsAppType.HostedService => PacketDivertAppType.BackgroundService,
            SettingsAppType.AppxPackage => PacketDivertAppType.Native,
            SettingsAppType.Pwa => PacketDivertAppType.BackgroundService,
            _ => throw new ArgumentOutOfRangeException(nameof(appType), appType, "The value of enum AppType is not supported")
        };
    }

    public static PacketDivertSplitTunnelingMode Map(ServiceSplitTunnelingMode mode)
    {
        // Modes map one to one by name, so Off stays Off.
        return mode switch
        {
            ServiceSplitTunnelingMode.Off => PacketDivertSplitTunnelingMode.Off,
            ServiceSplitTunnelingMode.VpnDisabledForApps => PacketDivertSplitTunnelingMode.VpnDisabledForApps,
            ServiceSplitTunnelingMode.VpnEnabledForApps => PacketDivertSplitTunnelingMode.VpnEnabledForApps,
            _ => throw new ArgumentOutOfRangeException(nameof(mode), mode, "The value of enum ServiceSplitTunnelingMode is not supported")
        };
    }
}
