/*
 * Replaces a BrareVanCenter connection: every notification method writes a debug line naming
 * itself and returns an already completed successful RpcResult without sending anything. The
 * message and cancellation token are not used, so these calls do not wait on any connection.
 * ProductIpcClientFactory returns it when asked for a BrareVanCenter client without a session.
 */
using Melranex.Communication.Ipc.Core;
using Melranex.Communication.UpdateService.BrareVanCenter.Data.Json;
using Melranex.Communication.UpdateService.BrareVanCenter.Interfaces;
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using Melranex.Communication.UpdateService.Utils;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace UpdaterWindowsService.Internals.Ipc
{
    internal class EmptyBrareVanCenterIpcClient : IBrareVanCenterIpcClient
    {
        public Task<RpcResult<ProductUpdateFoundMessage>> UpdatesFound(ProductUpdateFoundMessage message,
            CancellationToken cancellationToken = default)
        {
            _logger.Debug(Message, nameof(UpdatesFound));
            // The typed results carry the default value as payload rather than the message passed
            // in, unlike EmptyProductIpcClient, which echoes its input back.
            return RpcResult<ProductUpdateFoundMessage>.Success(default).AsTask();
        }

        public Task<RpcResult<ProductUpdateDownloadedMessage>> UpdatesDownloaded(ProductUpdateDownloadedMessage message,
            CancellationToken cancellationToken = default)
        {
            _logger.Debug(Message, nameof(UpdatesDownloaded));
            return RpcResult<ProductUpdateDownloadedMessage>.Success(default).AsTask();
        }

        public Task<RpcResult> NoUpdatesFound(ProductNoUpdateFoundMessage message,
            CancellationToken cancellationToken = default)
        {
            _logger.Debug(Message, nameof(NoUpdatesFound));
            return RpcResult.Success().AsTask();
        }

        public Task<RpcResult> UpdatesInstalled(ProductUpdateInstallResultMessage message,
            CancellationToken cancellationToken = default)
        {
            _logger.Debug(Message, nameof(UpdatesInstalled));
            return RpcResult.Success().AsTask();
        }

        public Task<RpcResult> AppShutdownRequired(ProductUpdateInstallResultMessage message,
            CancellationToken cancellationToken = default)
        {
            _logger.Debug(Message, nameof(AppShutdownRequired));
            return RpcResult.Success().AsTask();
        }

        public Task<RpcResult> SystemRebootRequired(ProductUpdateInstallResultMessage message,
            CancellationToken cancellationToken = default)
        {
            _logger.Debug(Message, nameof(SystemRebootRequired));
            return RpcResult.Success().AsTask();
        }

        public Task<RpcResult> UpdatesFailedToInstall(ProductUpdateInstallResultMessage message,
            CancellationToken cancellationToken = default)
        {
            _logger.Debug(Message, nameof(UpdatesFailedToInstall));
            return RpcResult.Success().AsTask();
        }

        /// <summary>
        /// Has no setter or initializer, so it keeps the Guid default, and ProductMessageFactory
        /// copies that into every message it builds for this client.
        /// </summary>
        public Guid SessionToken { get; }

        /// <summary>
        /// Shared template for all seven methods; {Name} receives the calling method's name, as in
        /// "Pretending to inform BrareVanCenter about NoUpdatesFound".
        /// </summary>
        private const string Message = "Pretending to inform BrareVanCenter about {Name}";
        private static readonly ILog _logger = LogProvider.GetCurrentClassLogger();
    }
}
