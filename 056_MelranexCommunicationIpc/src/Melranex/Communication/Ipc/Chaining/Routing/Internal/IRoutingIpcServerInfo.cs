using Melranex.Communication.Ipc.Annotations;

namespace Melranex.Communication.Ipc.Chaining.Routing.Internal
{
    /// <summary>
    /// The server information a chained routing server answers.
    /// </summary>
    public interface IRoutingIpcServerInfo : IMelranexGrpcServerInfo
    {
    }
}
