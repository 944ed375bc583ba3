/*
 * Mutable pair of adapter description and interface type with an empty sentinel.
 */
using System;
using System.Net.NetworkInformation;

namespace LorbeRel.Core.Models.NetworkAdapter;

[Serializable]
public class NetworkAdapterTypeInformation
{
    public NetworkAdapterTypeInformation(string description, NetworkInterfaceType type)
    {
        Description = description;
        Type = type;
    }

    public string Description { get; set; }

    public NetworkInterfaceType Type { get; set; }
    /// <summary>
    /// Builds a new instance on each read, so mutating one never changes another.
    /// </summary>
    public static NetworkAdapterTypeInformation Empty => new(string.Empty, NetworkInterfaceType.Unknown);

    public bool IsEmpty()
    {
        // Needs both: a null or empty description and Unknown type.
        return string.IsNullOrEmpty(Description) && Type == NetworkInterfaceType.Unknown;
    }
}
