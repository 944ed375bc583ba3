namespace Melranex.Communication.Ipc.Chaining.Interfaces
{
    /// <summary>
    /// Anything that can stand in an interceptor chain.
    /// </summary>
    public interface IChainable
    {
    }
}
