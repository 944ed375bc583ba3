using System;

using System.Net;
using System.Net.NetworkInformation;

namespace LorbeRel.Core.Models.NetworkAdapter;

/// <summary>
/// Positional record: equality compares all eight members, and each IPAddress compares by its own
/// Equals.
/// </summary>
[Serializable]
public record NetworkAdapterInformation(
    string Name,
    string Description,
    IPAddress Ipv4Address,
    IPAddress Ipv4Mask,
    IPAddress Network,
    NetworkInterfaceType Type,
    OperationalStatus Status,
    Guid Guid)
{
    /// <summary>
    /// The adapter's IPv6 address; null unless the reader fills it.
    /// </summary>
    public IPAddress? Ipv6Address { get; init; }
}
