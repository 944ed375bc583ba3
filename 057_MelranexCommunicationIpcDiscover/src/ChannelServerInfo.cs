/*
 * Describes one server by channel name, capability and optional implemented types.
 */
namespace Melranex.Communication.Ipc.Discovery;

using System;

public record struct ChannelServerInfo(
    string ChannelName,
    string Capability,
    string[]? ImplementedTypes)
{
    /// <summary>
    /// Empty whenever Capability is null or empty, regardless of the other fields.
    /// </summary>
    public bool IsEmpty => String.IsNullOrEmpty( this.Capability );
}
