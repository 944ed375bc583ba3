namespace Melranex.Communication.Ipc.Annotations
{
    /// <summary>
    /// A service the routing server registers under each T of its IGrpcService&lt;T&gt;.
    /// </summary>
    public interface IGrpcServiceBuilder
    {
    }
}
