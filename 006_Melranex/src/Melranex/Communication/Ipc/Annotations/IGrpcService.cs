namespace Melranex.Communication.Ipc.Annotations
{
    /// <summary>
    /// Marks a class as the server implementation of the IPC interface T.
    /// </summary>
    public interface IGrpcService<T>
    {
    }
}
