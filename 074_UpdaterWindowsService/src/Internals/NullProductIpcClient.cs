/*
 * Implements the product IPC client without any connection. Each call, whatever its message or
 * cancellation token, returns a failed RpcResult with ErrorCode.NotInitialized, wrapped as a task.
 * Callers can await and inspect the result as usual, but no message is sent and the arguments are
 * ignored.
 */
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Core;
using Melranex.Communication.UpdateService.Data.Json;
using Melranex.Communication.UpdateService.Interfaces;
using Melranex.Communication.UpdateService.Utils;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace UpdaterWindowsService.Internals
{
    public class NullProductIpcClient : IProductIpcClient
    {
        /// <summary>
        /// The message is not echoed back; the typed result carries only the failure code.
        /// </summary>
        public Task<RpcResult<UpdateFoundMessage>> UpdatesFound(UpdateFoundMessage message,
            CancellationToken cancellationToken = default)
        {
            return RpcResult<UpdateFoundMessage>.Failure(ErrorCode.NotInitialized)
                .AsTask();
        }

        public Task<RpcResult<UpdateDownloadedMessage>> UpdatesDownloaded(UpdateDownloadedMessage message,
            CancellationToken cancellationToken = default)
        {
            return RpcResult<UpdateDownloadedMessage>.Failure(ErrorCode.NotInitialized)
                .AsTask();
        }

        /// <summary>
        /// Even the call that carries no message fails the same way, so a caller never gets a
        /// successful acknowledgement from this client.
        /// </summary>
        public Task<RpcResult> NoUpdatesFound(CancellationToken cancellationToken = default)
        {
            return RpcResult.Failure(ErrorCode.NotInitialized)
                .AsTask();
        }

        public Task<RpcResult> UpdatesInstalled(UpdateInstallResultMessage message, CancellationToken cancellationToken = default)
        {
            return RpcResult.Failure(ErrorCode.NotInitialized)
                .AsTask();
        }

        /// <summary>
        /// Shutdown and reboot requests fail like the others, so a caller that checks the result
        /// sees only the NotInitialized error.
        /// </summary>
        public Task<RpcResult> AppShutdownRequired(UpdateInstallResultMessage message, CancellationToken cancellationToken = default)
        {
            return RpcResult.Failure(ErrorCode.NotInitialized)
                .AsTask();
        }

        public Task<RpcResult> SystemRebootRequired(UpdateInstallResultMessage message, CancellationToken cancellationToken = default)
        {
            return RpcResult.Failure(ErrorCode.NotInitialized)
                .AsTask();
        }

        public Task<RpcResult> UpdatesFailedToInstall(UpdateInstallResultMessage message, CancellationToken cancellationToken = default)
        {
            return RpcResult.Failure(ErrorCode.NotInitialized)
                .AsTask();
        }
    }
}
