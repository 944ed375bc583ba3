using System.Threading.Tasks;

namespace Melranex.Communication.Ipc.Annotations
{
    /// <summary>
    /// What every IPC server answers about itself: discovery asks it on each pipe.
    /// </summary>
    public interface IMelranexGrpcServerInfo
    {
        Task<string> Ping();
        Task<string> GetCapabilities();
        Task<string[]> ImplementedInterfaces();
    }
}
