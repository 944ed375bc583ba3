/*
 * Takes the product's place when an update runs silently and there is no product session: each
 * method logs at debug level that the product would have been informed and returns a completed
 * success. Nothing is sent and the cancellation token is not consulted. When the factory wraps it
 * in BrareVanCenterWrapperIpcClient, BrareVanCenter still receives its notifications while the
 * product side is skipped.
 */
using Melranex.Communication.Ipc.Core;
using Melranex.Communication.UpdateService.Data.Json;
using Melranex.Communication.UpdateService.Interfaces;
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using Melranex.Communication.UpdateService.Utils;
using System.Threading;
using System.Threading.Tasks;

namespace UpdaterWindowsService.Internals.Ipc
{
    internal class EmptyProductIpcClient : IProductIpcClient
    {
        public Task<RpcResult<UpdateFoundMessage>> UpdatesFound(UpdateFoundMessage message,
            CancellationToken cancellationToken = default)
        {
            _logger.Debug(Message, nameof(UpdatesFound));
            // Echoes the incoming message back as the result payload, so the caller receives
            // exactly the data it passed in, as a real round trip would.
            return RpcResult<UpdateFoundMessage>.Success(message).AsTask();
        }

        public Task<RpcResult<UpdateDownloadedMessage>> UpdatesDownloaded(UpdateDownloadedMessage message,
            CancellationToken cancellationToken = default)
        {
            _logger.Debug(Message, nameof(UpdatesDownloaded));
            return RpcResult<UpdateDownloadedMessage>.Success(message).AsTask();
        }

        public Task<RpcResult> NoUpdatesFound(CancellationToken cancellationToken = default)
        {
            _logger.Debug(Message, nameof(NoUpdatesFound));
            return RpcResult.Success().AsTask();
        }

        public Task<RpcResult> UpdatesInstalled(
            UpdateInstallResultMessage message,
            CancellationToken cancellationToken = default)
        {
            _logger.Debug(Message, nameof(UpdatesInstalled));
            return RpcResult.Success().AsTask();
        }

        public Task<RpcResult> AppShutdownRequired(UpdateInstallResultMessage message,
            CancellationToken cancellationToken = default)
        {
            _logger.Debug(Message, nameof(AppShutdownRequired));
            return RpcResult.Success().AsTask();
        }

        public Task<RpcResult> SystemRebootRequired(UpdateInstallResultMessage message,
            CancellationToken cancellationToken = default)
        {
            _logger.Debug(Message, nameof(SystemRebootRequired));
            return RpcResult.Success().AsTask();
        }

        public Task<RpcResult> UpdatesFailedToInstall(UpdateInstallResultMessage message,
            CancellationToken cancellationToken = default)
        {
            _logger.Debug(Message, nameof(UpdatesFailedToInstall));
            return RpcResult.Success().AsTask();
        }

        /// <summary>
        /// {Name} receives the calling method's name, as in "Pretending to inform product about
        /// UpdatesInstalled".
        /// </summary>
        private const string Message = "Pretending to inform product about {Name}";
        private static readonly ILog _logger = LogProvider.GetCurrentClassLogger();
    }
}
