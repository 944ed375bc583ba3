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
    Guid Guid);
