/*
 * Requests an update check, optionally for one channel; two messages are equal when their
 * ChannelToCheck strings match.
 */
namespace LorbeRel.Core.Messages.Updates
{
    public struct CheckForUpdatesMessage
    {
        public CheckForUpdatesMessage(string channelToCheck = "")
        {
            ChannelToCheck = channelToCheck;
        }

        public string ChannelToCheck { get; }

        public override bool Equals(object obj)
        {
            if (obj is CheckForUpdatesMessage command)

                return ChannelToCheck == command.ChannelToCheck;

            return false;
        }

        /// <summary>
        /// A null channel, as in default(CheckForUpdatesMessage), hashes to 0.
        /// </summary>
        public override int GetHashCode() => ChannelToCheck?.GetHashCode() ?? 0;
    }
}
