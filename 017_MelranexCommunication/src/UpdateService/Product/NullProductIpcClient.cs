/*
 * Stands in for the product's IPC client with no-op members. Each update notification (found,
 * downloaded, none found, installed, shutdown or reboot required, install failed) returns at once
 * without sending anything or reading its message. It holds no state, so calls need no particular
 * order.
 */
using System.Threading;
using System.Threading.Tasks;

using Melranex.Communication.Ipc.Core;
using Melranex.Communication.UpdateService.Data.Json;
using Melranex.Communication.UpdateService.Interfaces;

namespace Melranex.Communication.UpdateService.Product
{
    /// <summary>
    /// Can be passed wherever an IProductIpcClient is expected, so the update flow runs unchanged
    /// with no product connected.
    /// </summary>
    public class NullProductIpcClient : IProductIpcClient
    {
        /// <summary>
        /// Every member returns a completed Task holding the default result, so callers must check
        /// the result for null before reading it.
        /// </summary>
        public Task<RpcResult<UpdateFoundMessage>> UpdatesFound(UpdateFoundMessage message, CancellationToken cancellationToken = default) =>
            Task.FromResult<RpcResult<UpdateFoundMessage>>(default);

        /// <summary>
        /// The message is ignored, so the result never echoes the downloaded update back.
        /// </summary>
        public Task<RpcResult<UpdateDownloadedMessage>> UpdatesDownloaded(UpdateDownloadedMessage message, CancellationToken cancellationToken = default) =>
            Task.FromResult<RpcResult<UpdateDownloadedMessage>>(default);

        /// <summary>
        /// The token is never observed: even an already cancelled token yields a completed task,
        /// not a cancelled one.
        /// </summary>
        public Task<RpcResult> NoUpdatesFound(CancellationToken cancellationToken = default) =>
            Task.FromResult<RpcResult>(default);

        public Task<RpcResult> UpdatesInstalled(UpdateInstallResultMessage message, CancellationToken cancellationToken = default) =>
            Task.FromResult<RpcResult>(default);

        /// <summary>
        /// Shutdown and reboot requests get no reply from the product here, only the default
        /// result.
        /// </summary>
        public Task<RpcResult> AppShutdownRequired(UpdateInstallResultMessage message, CancellationToken cancellationToken = default) =>
            Task.FromResult<RpcResult>(default);

        public Task<RpcResult> SystemRebootRequired(UpdateInstallResultMessage message, CancellationToken cancellationToken = default) =>
            Task.FromResult<RpcResult>(default);

        public Task<RpcResult> UpdatesFailedToInstall(UpdateInstallResultMessage message, CancellationToken cancellationToken = default) =>
            Task.FromResult<RpcResult>(default);
    }
}
