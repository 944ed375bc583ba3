using Melranex.Communication.Ipc.Routing.Utils;

namespace LorbeRel.Shared.Net48.Ipc
{
    /// <summary>
    /// Channel checks on a gRPC client object made by the IPC router.
    /// </summary>
    public static class IpcClientExtensions
    {
        /// <summary>
        /// Whether a channel of the client's channel name is up now.
        /// </summary>
        public static bool IpcChannelExists<T>(this T client) where T : class =>
            ClientUtilities.ClientChannelExists(client);

        public static string IpcChannelName<T>(this T client) where T : class =>
            ClientUtilities.GetClientChannelName(client);
    }
}
