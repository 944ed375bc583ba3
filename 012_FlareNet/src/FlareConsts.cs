namespace Flare.Net
{
    /// <summary>
    /// Defines constants of Flare
    /// </summary>
    public static class FlareConsts
    {
        /// <summary>
        /// Update channel name of default channel.
        /// </summary>
        public const string DefaultChannelName = "default";
    }
}
