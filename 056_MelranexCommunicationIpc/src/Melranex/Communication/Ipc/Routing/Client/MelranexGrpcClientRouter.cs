using ImpromptuInterface;
using Melranex.Communication.Ipc.Internal;

namespace Melranex.Communication.Ipc.Routing.Client
{
    /// <summary>
    /// Client of a routing IPC server: gives proxies of IPC interfaces whose calls go over the
    /// server's pipe.
    /// </summary>
    public class MelranexGrpcClientRouter
    {
        public string Channel { get; }

        public MelranexGrpcClientRouter(string channel)
        {
            Channel = channel;
        }

        public T Get<T>() where T : class => GetWrappedLike<T>(true);

        /// <summary>
        /// With bubbleServerException false a failed call gives the default result instead of
        /// throwing.
        /// </summary>
        public T GetWrappedLike<T>(bool bubbleServerException = true) where T : class =>
            Impromptu.ActLike<T>(new ClientInterface<T>(new RoutingIpcClient(Channel), bubbleServerException));
    }
}
