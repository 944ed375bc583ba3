namespace LorbeRel.Core.Common;

/// <summary>
/// Provides constants for update channels for the LorbeRel service.
/// </summary>
public static class UpdateChannelConsts
{
    /// <summary>
    /// Represents the constant value for "channel-1",
    /// which is used as the identifier for the first update channel.
    /// </summary>
    public static readonly string Channel1 = "channel-1";

    /// <summary>
    /// The unique identifier for the fourth update channel.
    /// </summary>
    public static readonly string Channel4 = "channel-4";

    /// <summary>
    /// Represents the unique identifier for the update channel 5.
    /// Channel 5 is not currently supported.
    /// </summary>
    public static readonly string Channel5 = "channel-5";

    /// <summary>
    /// Represents the channel identifier with value channel-23.
    /// This channel specifies new grPC interface which isn't compatible with Lite.
    /// </summary>
    public static readonly string Channel23 = "channel-23";

    /// <summary>
    /// Represents the unique identifier for the update channel 33.
    /// Channel 33 is not currently supported, but can be implemented in the future if needed.
    /// </summary>
    public static readonly string Channel33 = "channel-33";

    /// <summary>
    /// The default update channel ID.
    /// </summary>
    public static readonly string Default = "default";
}
