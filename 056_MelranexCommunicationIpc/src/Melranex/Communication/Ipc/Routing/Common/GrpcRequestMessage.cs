namespace Melranex.Communication.Ipc.Routing.Common
{
    /// <summary>
    /// The arguments of a routed call, each as JSON.
    /// </summary>
    public class GrpcRequestMessage
    {
        public string[] Arguments { get; set; } = System.Array.Empty<string>();
    }
}
