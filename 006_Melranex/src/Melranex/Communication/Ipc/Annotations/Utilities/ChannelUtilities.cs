using System.Linq;
using Melranex.Communication.Ipc.Annotations.Utilities.PipesWatcher;

namespace Melranex.Communication.Ipc.Annotations.Utilities
{
    public static class ChannelUtilities
    {
        /// <summary>
        /// True when a server pipe of that name exists on this machine.
        /// </summary>
        public static bool Exists(string channelName) =>
            !string.IsNullOrEmpty(channelName) && PipesIterator.PipeExists(channelName);

        /// <summary>
        /// Every server pipe the IPC layer can see on this machine, by channel name.
        /// </summary>
        public static string[] Channels => PipesIterator.GetAllPipes(@"\\.\pipe\").ToArray();
    }
}
