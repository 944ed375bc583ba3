using System.Threading.Tasks;

namespace Melranex.Communication.Ipc.Discovery.PubSub
{
    /// <summary>
    /// The IPC interface each process's pipe hub (InProcessPipeHub) serves: one pipe command or query, by type
    /// name and JSON, for the handlers registered in that process. The answer is null when no handler there takes
    /// it; a query's answer is its result as JSON, a command's an empty string.
    /// </summary>
    public interface IPipeHubReceiver
    {
        Task<string> ReceiveCommand(string commandType, string json);

        Task<string> ReceiveQuery(string queryType, string resultType, string json);
    }
}
