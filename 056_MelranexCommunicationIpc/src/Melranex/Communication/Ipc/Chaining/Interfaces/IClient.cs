namespace Melranex.Communication.Ipc.Chaining.Interfaces
{
    /// <summary>
    /// Gives proxies of IPC interfaces whose calls go to the server.
    /// </summary>
    public interface IClient
    {
        T Get<T>() where T : class;
    }
}
