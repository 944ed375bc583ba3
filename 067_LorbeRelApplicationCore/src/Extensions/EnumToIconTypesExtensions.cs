/*
 * Maps meshnet operating system types and server groups to the icon identifiers shown in the UI,
 * using one switch expression per enum. Any value that is not listed falls back to a generic icon
 * instead of throwing.
 */
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.Core.Extensions
{
    public static class EnumToIconTypesExtensions
    {
        /// <summary>
        /// Unlisted operating systems, including undefined numeric values cast to the enum, map to
        /// the unknown-OS icon.
        /// </summary>
        public static IconTypes ToIconTypes(this MeshnetOsType meshnetOsType) =>
            meshnetOsType switch
            {
                MeshnetOsType.Ios => IconTypes.MeshnetOperatingSystemTypeIos,
                MeshnetOsType.Linux => IconTypes.MeshnetOperatingSystemTypeLinux,
                MeshnetOsType.Macos => IconTypes.MeshnetOperatingSystemTypeMacOs,
                MeshnetOsType.Tvos => IconTypes.MeshnetOperatingSystemTypeTvos,
                MeshnetOsType.Windows => IconTypes.MeshnetOperatingSystemTypeWindows,
                _ => IconTypes.MeshnetOperatingSystemUnknown
            };

        /// <summary>
        /// Standard gets its own category icon, which is distinct from the
        /// ServerTypesStandardServer icon returned as the fallback for every unlisted group.
        /// </summary>
        public static IconTypes ToIconTypes(this ServerGroup serverGroup) =>
            serverGroup switch
            {
                ServerGroup.Standard => IconTypes.EdenServerServerCategoryStandardVPN,
                ServerGroup.P2P => IconTypes.EdenServerServerCategoryP2P,
                ServerGroup.Obfuscated => IconTypes.ServerMeshSingleOnion,
                ServerGroup.Dedicated => IconTypes.ServerTypesDedicatedIP,
                ServerGroup.DoubleVpn => IconTypes.ServerTypesDoubleVpn,
                _ => IconTypes.ServerTypesStandardServer
            };
    }
}
