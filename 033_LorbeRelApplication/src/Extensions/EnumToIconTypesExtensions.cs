/*
 * Translates meshnet operating system types and server groups into icon values from two icon
 * libraries. The LG, MD and SM methods return size-specific node icons, and the 24 and 32 methods
 * return glyph icons shared by both sizes. Every switch ends in a default branch, so unmapped or
 * later-added enum values get a generic icon and none of these methods throws.
 */
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Meshnet.Contracts;
using BrareVan.UI.Aurora.Controls.Controls.Icons;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Servers;
using GlyphIconTypes = Melranex.UI.Controls.Controls.Icons.IconTypes;

namespace LorbeRel.Application.Extensions;

public static class EnumToIconTypesExtensions
{
    /// <summary>
    /// Large node icon for each OS. Tvos and any other unlisted value fall back to NodeUnknown_LG.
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

    /// <summary>
    /// Medium variant of the same mapping, with the same unknown fallback for Tvos.
    /// </summary>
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

    /// <summary>
    /// Small variant. The three size maps list their members separately, so an OS added to one must
    /// be added to each to keep them in step.
    /// </summary>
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

    /// <summary>
    /// The glyph set holds one icon per OS, drawn at 24 or 32 pixels by the view; so both sizes
    /// map alike. Any OS without an icon of its own gets the unknown-system icon.
    /// </summary>
    public static GlyphIconTypes ToIcon32Types(this MeshnetOsType meshnetOsType) =>
        meshnetOsType switch
        {
            MeshnetOsType.Ios => GlyphIconTypes.MeshnetOperatingSystemTypeIos,
            MeshnetOsType.Linux => GlyphIconTypes.MeshnetOperatingSystemTypeLinux,
            MeshnetOsType.Macos => GlyphIconTypes.MeshnetOperatingSystemTypeMacOs,
            MeshnetOsType.Tvos => GlyphIconTypes.MeshnetOperatingSystemTypeTvos,
            MeshnetOsType.Windows => GlyphIconTypes.MeshnetOperatingSystemTypeWindows,
            _ => GlyphIconTypes.MeshnetOperatingSystemUnknown
        };

    /// <summary>
    /// Delegates to ToIcon32Types, so both sizes always return the same glyph. Unlike the node
    /// maps, that method has no Android case, so Android yields the unknown glyph, while Tvos gets
    /// its own.
    /// </summary>
    public static GlyphIconTypes ToIcon24Types(this MeshnetOsType meshnetOsType) => meshnetOsType.ToIcon32Types();

    /// <summary>
    /// Same icons as ServerGroup.ToIconType, at either size; a group with no icon of its own
    /// (Any and the like) gets the standard server icon instead of throwing.
    /// </summary>
    public static GlyphIconTypes ToIcon32Types(this ServerGroup serverGroup) =>
        serverGroup switch
        {
            ServerGroup.Standard => GlyphIconTypes.GlobeWork,
            ServerGroup.Double => GlyphIconTypes.Multihop,
            ServerGroup.Onion => GlyphIconTypes.Tor,
            ServerGroup.DedicatedIp => GlyphIconTypes.STATIC_IP_GUTTER,
            ServerGroup.P2P => GlyphIconTypes.Peer,
            ServerGroup.Obfuscated => GlyphIconTypes.Server_Obfuscated,
            ServerGroup.DedicatedServer => GlyphIconTypes.STATIC_LORBEREL_SERVERS_GUTTER,
            _ => GlyphIconTypes.ServerTypesStandardServer
        };

    /// <summary>
    /// Same delegation for server groups; for example, ServerGroup.P2P yields Peer at both sizes.
    /// Standard itself maps to GlobeWork, not to the ServerTypesStandardServer glyph used for
    /// unlisted groups.
    /// </summary>
    public static GlyphIconTypes ToIcon24Types(this ServerGroup serverGroup) => serverGroup.ToIcon32Types();
}
