/*
 * Maps meshnet device and connection state to localized strings and icon values for the UI. The
 * class is static and holds no state. Device type plus an online flag picks a device icon, and two
 * permission flags pick a connection icon and tooltip. TrafficRoutingType and
 * LocalNetworkAccessType reduce capability and permission flags to a direction value. That value
 * is then passed to the matching status icon and tooltip methods. Each switch ends in a fallback
 * arm, so an unlisted enum value gets the unknown or off result instead of throwing.
 */
using LorbeRel.Core.Meshnet;
using LorbeRel.Resources;
using static Melranex.UI.Controls.Controls.Icons.IconTypes;
using static LorbeRel.Core.Meshnet.MeshnetDeviceType;
using static LorbeRel.Core.Meshnet.MeshnetTrafficRoutingType;
using static LorbeRel.Resources.TranslationKeys;
using static LorbeRel.Application.Core.Extensions.TranslationKeysExtensions;

namespace LorbeRel.Application.Core.ViewModels.Meshnet;

public static class MeshnetDeviceHelper
{
    /// <summary>
    /// Any device type not listed, including values outside the enum, falls through to the
    /// unknown-OS text.
    /// </summary>
    public static string TranslatedOsType(MeshnetDeviceType deviceType)
    {
        return deviceType switch
        {
            AppleMobile => MESHNET_DEVICE_OS_TYPE_MOBILE_APPLE.GetValue(),
            Android => MESHNET_DEVICE_OS_TYPE_ANDROID.GetValue(),
            MeshnetDeviceType.Linux => MESHNET_DEVICE_OS_TYPE_LINUX.GetValue(),
            PcMac => MESHNET_DEVICE_OS_TYPE_MAC.GetValue(),
            PcWindows => MESHNET_DEVICE_OS_TYPE_WINDOWS.GetValue(),
            _ => MESHNET_DEVICE_OS_TYPE_UNKNOWN.GetValue()
        };
    }

    /// <summary>
    /// The online flag picks between two parallel switches; for example, (false, Android) yields
    /// MeshnetDeviceTypeAndroidOffline and (true, Android) yields MeshnetDeviceTypeAndroidOn.
    /// </summary>
    public static Melranex.UI.Controls.Controls.Icons.IconTypes SelectIconTypeForDevice(bool isDeviceOnline, MeshnetDeviceType deviceType) => !isDeviceOnline
        ? IconTypeForOfflineDevice(deviceType)
        : IconTypeForOnlineDevice(deviceType);

    /// <summary>
    /// The icon name spells the incoming state first, then the outgoing state; for example,
    /// incoming allowed and outgoing refused gives MeshnetTrafficRoutingOnNoBlockBlockMedium.
    /// </summary>
    public static Melranex.UI.Controls.Controls.Icons.IconTypes ConnectionStatusIcon(bool allowIncomingConnection, bool allowOutgoingConnection) =>
        allowIncomingConnection
            ? allowOutgoingConnection ? MeshnetTrafficRoutingOnNoBlockNoBlockMedium : MeshnetTrafficRoutingOnNoBlockBlockMedium
            : allowOutgoingConnection
                ? MeshnetTrafficRoutingOnBlockNoBlockMedium
                : MeshnetTrafficRoutingOnBlockBlockMedium;

    /// <summary>
    /// Covers the same four flag combinations as ConnectionStatusIcon, so icon and tooltip stay
    /// paired: only both allowed reads as enabled, and both refused gives the combined rejected
    /// text.
    /// </summary>
    public static string ConnectionStatusTooltip(bool allowIncomingConnection, bool allowOutgoingConnection) => allowIncomingConnection
        ? allowOutgoingConnection
            ? MESHNET_TM_CONNECTION_STATUS_ENABLED.GetValue()
            : MESHNET_TM_CONNECTION_STATUS_OUTGOING_CONNECTIONS_REJECTED.GetValue()
        : allowOutgoingConnection
            ? MESHNET_TM_CONNECTION_STATUS_REJECTED.GetValue()
            : MESHNET_TM_CONNECTION_STATUS_REJECTED_AND_OUTGOING.GetValue();

    /// <summary>
    /// Off and any unlisted value both fall to the off icon.
    /// </summary>
    public static Melranex.UI.Controls.Controls.Icons.IconTypes RoutingStatusIcon(MeshnetTrafficRoutingType trafficRoutingType) => trafficRoutingType switch
    {
        BothWaysRoute => MeshnetTrafficRoutingOnRedundantPath,
        To => MeshnetTrafficRoutingOnToPath,
        From => MeshnetTrafficRoutingOnFromPath,
        _ => MeshnetTrafficRoutingOnOff
    };

    public static string TrafficRoutingStatusTooltip(MeshnetTrafficRoutingType trafficRoutingType) => trafficRoutingType switch
    {
        BothWaysRoute => MESHNET_TMR_STATUS_BOTH.GetValue(),
        To => MESHNET_TMR_STATUS_TO.GetValue(),
        From => MESHNET_TMR_STATUS_FROM.GetValue(),
        _ => MESHNET_TMR_STATUS_OFF.GetValue()
    };

    /// <summary>
    /// The members are qualified because the static import of MeshnetTrafficRoutingType brings in
    /// same-named BothWaysRoute, To and From, which would otherwise be picked.
    /// </summary>
    public static string LocalNetworkStatusTooltip(MeshnetLocalNetworkType localNetworkType) => localNetworkType switch
    {
        MeshnetLocalNetworkType.BothWaysRoute => MESHNET_LAN_STATUS_BOTH.GetValue(),
        MeshnetLocalNetworkType.To => MESHNET_LAN_STATUS_TO.GetValue(),
        MeshnetLocalNetworkType.From => MESHNET_LAN_STATUS_FROM.GetValue(),
        _ => MESHNET_LAN_STATUS_OFF.GetValue()
    };

    /// <summary>
    /// For example, (true, true, false) returns From; (false, true, true) fails both support checks
    /// and returns To; (true, false, false) returns Off.
    /// </summary>
    public static MeshnetTrafficRoutingType TrafficRoutingType(bool isTrafficRoutingSupported, bool peerAllowsTrafficRouting, bool allowPeerTrafficRouting)
    {
        if (isTrafficRoutingSupported && peerAllowsTrafficRouting && allowPeerTrafficRouting)
        {
            return BothWaysRoute;
        }

        if (isTrafficRoutingSupported && peerAllowsTrafficRouting && !allowPeerTrafficRouting)
        {
            return From;
        }

        // Reached whenever support or peer permission is missing, so a local allow alone still
        // yields To even when routing is unsupported.
        if (allowPeerTrafficRouting)
        {
            return To;
        }

        return MeshnetTrafficRoutingType.Off;
    }

    /// <summary>
    /// Uses the same decision ladder as TrafficRoutingType, with an extra flag that gates the whole
    /// result.
    /// </summary>
    public static MeshnetLocalNetworkType LocalNetworkAccessType(bool isLocalNetworkSupported, bool peerAllowsLocalNetworkAccess, bool allowPeerLocalNetworkAccess,
        bool isFcLocalNetworkAccessEnable)
    {
        // With this flag false, every other input is ignored and the result is Off.
        if (!isFcLocalNetworkAccessEnable)
        {
            return MeshnetLocalNetworkType.Off;
        }

        if (isLocalNetworkSupported && peerAllowsLocalNetworkAccess && allowPeerLocalNetworkAccess)
        {
            return MeshnetLocalNetworkType.BothWaysRoute;
        }

        if (isLocalNetworkSupported && peerAllowsLocalNetworkAccess && !allowPeerLocalNetworkAccess)
        {
            return MeshnetLocalNetworkType.From;
        }

        if (allowPeerLocalNetworkAccess)
        {
            return MeshnetLocalNetworkType.To;
        }

        return MeshnetLocalNetworkType.Off;
    }

    /// <summary>
    /// Reached only through SelectIconTypeForDevice; it lists the same device types as
    /// IconTypeForOfflineDevice, so each type has both variants.
    /// </summary>
    private static Melranex.UI.Controls.Controls.Icons.IconTypes IconTypeForOnlineDevice(MeshnetDeviceType deviceType) => deviceType switch
    {
        AppleMobile => MeshnetDeviceTypeAppleMobileOn,
        Android => MeshnetDeviceTypeAndroidOn,
        MeshnetDeviceType.Linux => MeshnetDeviceTypeLinuxOn,
        PcMac => MeshnetDeviceTypePcMacOn,
        PcWindows => MeshnetDeviceTypePcWindowsOn,
        _ => MeshnetDeviceTypeUnknownOn
    };

    private static Melranex.UI.Controls.Controls.Icons.IconTypes IconTypeForOfflineDevice(MeshnetDeviceType deviceType) => deviceType switch
    {
        AppleMobile => MeshnetDeviceTypeAppleMobileOffline,
        Android => MeshnetDeviceTypeAndroidOffline,
        MeshnetDeviceType.Linux => MeshnetDeviceTypeLinuxOffline,
        PcMac => MeshnetDeviceTypePcMacOffline,
        PcWindows => MeshnetDeviceTypePcWindowsOffline,
        _ => MeshnetDeviceTypeUnknownOffline
    };

    /// <summary>
    /// From maps to the block icon and To maps to the allow icon; any other value gets the off
    /// icon.
    /// </summary>
    public static Melranex.UI.Controls.Controls.Icons.IconTypes LocalNetworkStatusIcon(MeshnetLocalNetworkType localNetworkType) => localNetworkType switch
    {
        MeshnetLocalNetworkType.BothWaysRoute => MeshnetLocalNetworkAccessOnRedundant,
        MeshnetLocalNetworkType.To => MeshnetLocalNetworkAccessOnAllow,
        MeshnetLocalNetworkType.From => MeshnetLocalNetworkAccessOnBlock,
        _ => MeshnetLocalNetworkAccessOff
    };
}
