using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Meshnet.Contracts;
using BrareVan.UI.Aurora.Controls.Controls.Icons;
using LorbeRel.Core.Meshnet;

namespace LorbeRel.Application.Extensions;

public static class EnumToIconTypesExtensions
{
    /// <summary>
    /// Any OS value not listed, including future ones, falls back to the unknown-node icon. The
    /// same rule holds in the MD and SM variants.
    /// </summary>
    public static IconTypes ToIconLgTypes(this MeshnetOsType meshnetOsType) =>
        meshnetOsType switch
        {
            MeshnetOsType.Android => IconTypes.NodeAndroid_LG,
            MeshnetOsType.Ios => IconTypes.NodeIos_LG,
            MeshnetOsType.Linux => IconTypes.NodeLinux_LG,
            MeshnetOsType.Macos => IconTypes.NodeMac_LG,
            MeshnetOsType.Windows => IconTypes.NodeWindows_LG,
            _ => IconTypes.NodeUnknown_LG,
        };

    public static IconTypes ToIconMdTypes(this MeshnetOsType meshnetOsType) =>
        meshnetOsType switch
        {
            MeshnetOsType.Android => IconTypes.NodeAndroid_MD,
            MeshnetOsType.Ios => IconTypes.NodeIos_MD,
            MeshnetOsType.Linux => IconTypes.NodeLinux_MD,
            MeshnetOsType.Macos => IconTypes.NodeMac_MD,
            MeshnetOsType.Windows => IconTypes.NodeWindows_MD,
            _ => IconTypes.NodeUnknown_MD,
        };

    public static IconTypes ToIconSmTypes(this MeshnetOsType meshnetOsType) =>
        meshnetOsType switch
        {
            MeshnetOsType.Android => IconTypes.NodeAndroid_SM,
            MeshnetOsType.Ios => IconTypes.NodeIos_SM,
            MeshnetOsType.Linux => IconTypes.NodeLinux_SM,
            MeshnetOsType.Macos => IconTypes.NodeMac_SM,
            MeshnetOsType.Windows => IconTypes.NodeWindows_SM,
            _ => IconTypes.NodeUnknown_SM,
        };
}
