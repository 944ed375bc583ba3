namespace Melranex.Communication.Ipc.Routing.Client
{
    public static class ChannelClientExtensions
    {
        /// <summary>
        /// A routing client of T on the pipe of that name.
        /// </summary>
        public static T GetClientOf<T>(this string baseName, bool bubbleServerException = true) where T : class =>
            new MelranexGrpcClientRouter(baseName).GetWrappedLike<T>(bubbleServerException);
    }
}
