/*
 * Sends each update event to the product first and then mirrors it to BrareVanCenter, building the
 * BrareVanCenter message from the product message through ProductMessageFactory. The caller gets
 * the product's RpcResult; whatever BrareVanCenter returns is discarded. NoUpdatesFound reverses
 * the order and notifies BrareVanCenter before the product. The two calls are awaited one after
 * the other, so an exception from the first means the second is never made.
 */
using System.Threading;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Core;
using Melranex.Communication.UpdateService.Data.Json;
using Melranex.Communication.UpdateService.Interfaces;
using Melranex.Communication.UpdateService.BrareVanCenter.Interfaces;
using UpdaterWindowsService.Internals.Message;

namespace UpdaterWindowsService.Internals.Ipc
{
    /// <summary>
    /// Implements the same interface as the client it wraps, so ProductIpcClientFactory can hand it
    /// out wherever a plain product client is expected.
    /// </summary>
    internal class BrareVanCenterWrapperIpcClient : IProductIpcClient
    {
        /// <summary>
        /// Written into every BrareVanCenter message so the receiver knows which product the event
        /// concerns.
        /// </summary>
        private readonly string _productName;
        private readonly IProductIpcClient _productIpcClient;
        private readonly IBrareVanCenterIpcClient _brareVanCenterIpcClient;

        public BrareVanCenterWrapperIpcClient(string productName, IProductIpcClient productIpcClient,
            IBrareVanCenterIpcClient brareVanCenterIpcClient)
        {
            _productName = productName;
            _productIpcClient = productIpcClient;
            _brareVanCenterIpcClient = brareVanCenterIpcClient;
        }

        public async Task<RpcResult<UpdateFoundMessage>> UpdatesFound(UpdateFoundMessage message,
            CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) lets the rest of the method continue on any thread, since
            // nothing after the await needs the original context.
            var result = await _productIpcClient.UpdatesFound(message, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            // The message is built only after the product call has completed, and it carries the
            // SessionToken of the BrareVanCenter client it is about to be sent through.
            var securityCenterMessage =
                ProductMessageFactory.CreateProductUpdateFoundMessage(message, _productName,
                    _brareVanCenterIpcClient);
            // This RpcResult is not inspected, so a failed result from BrareVanCenter does not
            // change what the caller sees.
            await _brareVanCenterIpcClient.UpdatesFound(securityCenterMessage, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            return result;
        }

        public async Task<RpcResult<UpdateDownloadedMessage>> UpdatesDownloaded(UpdateDownloadedMessage message,
            CancellationToken cancellationToken = default)
        {
            var result = await _productIpcClient.UpdatesDownloaded(message, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            var securityCenterMessage =
                ProductMessageFactory.CreateProductUpdateDownloadedMessage(message, _productName,
                    _brareVanCenterIpcClient);
            await _brareVanCenterIpcClient.UpdatesDownloaded(securityCenterMessage, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            return result;
        }

        /// <summary>
        /// Unlike the other methods, BrareVanCenter is informed first and the product's result is
        /// returned directly. The no-update message carries only the product name and the session
        /// token.
        /// </summary>
        public async Task<RpcResult> NoUpdatesFound(CancellationToken cancellationToken = default)
        {
            var securityCenterMessage =
                ProductMessageFactory.CreateNoUpdateFoundMessage(_productName, _brareVanCenterIpcClient);
            await _brareVanCenterIpcClient.NoUpdatesFound(securityCenterMessage, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            return await _productIpcClient.NoUpdatesFound(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Installed, shutdown required, reboot required and failed to install all convert the
        /// input through CreateInstallResultMessage into the same message shape; only the
        /// BrareVanCenter method that receives it differs.
        /// </summary>
        public async Task<RpcResult> UpdatesInstalled(UpdateInstallResultMessage message,
            CancellationToken cancellationToken = default)
        {
            var result =
                await _productIpcClient.UpdatesInstalled(message, cancellationToken).ConfigureAwait(false);
            var securityCenterMessage =
                ProductMessageFactory.CreateInstallResultMessage(message, _productName,
                    _brareVanCenterIpcClient);
            await _brareVanCenterIpcClient.UpdatesInstalled(securityCenterMessage, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            return result;
        }

        public async Task<RpcResult> AppShutdownRequired(UpdateInstallResultMessage message,
            CancellationToken cancellationToken = default)
        {
            var result = await _productIpcClient.AppShutdownRequired(message, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            var securityCenterMessage =
                ProductMessageFactory.CreateInstallResultMessage(message, _productName,
                    _brareVanCenterIpcClient);
            await _brareVanCenterIpcClient.AppShutdownRequired(securityCenterMessage, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            return result;
        }

        public async Task<RpcResult> SystemRebootRequired(UpdateInstallResultMessage message,
            CancellationToken cancellationToken = default)
        {
            var result =
                await _productIpcClient.SystemRebootRequired(message, cancellationToken).ConfigureAwait(false);
            var securityCenterMessage =
                ProductMessageFactory.CreateInstallResultMessage(message, _productName,
                    _brareVanCenterIpcClient);
            await _brareVanCenterIpcClient.SystemRebootRequired(securityCenterMessage, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            return result;
        }

        public async Task<RpcResult> UpdatesFailedToInstall(UpdateInstallResultMessage message,
            CancellationToken cancellationToken = default)
        {
            var result = await _productIpcClient.UpdatesFailedToInstall(message, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            var securityCenterMessage =
                ProductMessageFactory.CreateInstallResultMessage(message, _productName,
                    _brareVanCenterIpcClient);
            await _brareVanCenterIpcClient.UpdatesFailedToInstall(securityCenterMessage, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
            return result;
        }
    }
}
