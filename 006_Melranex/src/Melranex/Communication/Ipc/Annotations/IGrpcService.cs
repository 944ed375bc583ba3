namespace Melranex.Communication.Ipc.Annotations
{
    /// <summary>
    /// Marks a class as the server implementation of the IPC interface T; the routing server registers it under T.
    /// </summary>
    public interface IGrpcService<T> : IGrpcServiceBuilder
    {
    }
}
