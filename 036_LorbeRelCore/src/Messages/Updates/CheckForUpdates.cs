/*
 * Immutable UI event naming an update channel to check, with equality and hashing based only on
 * that channel string.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Updates;

public readonly struct CheckForUpdates : IUiEvent
{
    public string ChannelToCheck { get; }

    /// <summary>
    /// Omitting the argument gives an empty channel string.
    /// </summary>
    public CheckForUpdates(string channelToCheck = "")
    {
        ChannelToCheck = channelToCheck;
    }

    public override bool Equals(object obj) => obj is CheckForUpdates other && ChannelToCheck == other.ChannelToCheck;

    /// <summary>
    /// default(CheckForUpdates) skips the constructor and leaves the channel null, so the hash
    /// falls back to 0.
    /// </summary>
    public override int GetHashCode() => ChannelToCheck?.GetHashCode() ?? 0;
}
