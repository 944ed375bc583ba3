using System;
using System.Threading.Tasks;

namespace LorbeRel.Shared.Net48.Ipc
{
    /// <summary>
    /// Runs a gRPC call, trying again up to retryCount times with a fixed wait between attempts.
    /// </summary>
    public interface IGrpcCaller
    {
        Task ExecuteRetries(Func<Task> action, int retryCount, int sleepDurationMilliseconds);

        Task<T> ExecuteRetries<T>(Func<Task<T>> getStatus, int retryCount, int sleepDurationMilliseconds);
    }
}
