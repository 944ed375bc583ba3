/*
 * Sends update-progress notifications to a product over a pipe-based gRPC channel, encrypting each
 * request with a session handed in at construction rather than one it negotiates. Every call
 * follows the same path: fail with NotConnected when no session is set, copy the session token
 * into the outgoing message, encrypt its JSON bytes, send, then either decrypt a typed reply or
 * turn an empty reply into an RpcResult. The session is shared base state set once in the
 * constructor, so if it is null every call fails before anything is sent.
 */
using System;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using static Melranex.Communication.Grpc.ProductCommunicationService;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Core;
using Melranex.Communication.Ipc.Core.Data;
using Melranex.Communication.UpdateService.Data;
using Melranex.Communication.UpdateService.Data.Json;
using Melranex.Communication.UpdateService.Interfaces;

namespace Melranex.Communication.UpdateService.Product
{
    /// <summary>
    /// Client for the product side of the update flow; its key-exchange hook always reports
    /// UnknownError, so all encryption depends on the session given to the constructor.
    /// </summary>
    public class ProductIpcClient : IpcClientBase, IProductIpcClient
    {
        /// <summary>
        /// Generated gRPC stub bound to the pipe channel created in the constructor; every
        /// notification goes through it.
        /// </summary>
        protected readonly ProductCommunicationServiceClient Client;

        /// <summary>
        /// Exposes the base class's CurrentSession, so Session and CurrentSession always refer to
        /// the same object.
        /// </summary>
        public RpcSession Session => CurrentSession;

        /// <summary>
        /// The pipe connection timeout is converted to whole milliseconds and the fraction is
        /// dropped, so 2.5 seconds becomes 2500; the stub is created before the session is stored.
        /// </summary>
        public ProductIpcClient(string channel, RpcSession session)
        {
            Client = new ProductCommunicationServiceClient(CreatePipeClient(channel, (int)Constants.PipeConnectionTimeout.TotalMilliseconds));
            CurrentSession = session;
        }

        /// <inheritdoc />
        protected override Task<KeyExchangeResult> OnExchangeSessionKeysAsync(byte[] publicKeyBytes) =>
            Task.FromResult(MakeKeyExchangeResultFailure(ErrorCode.UnknownError));

        /// <inheritdoc />
        public async Task<RpcResult<UpdateFoundMessage>> UpdatesFound(UpdateFoundMessage message, CancellationToken cancellationToken = default)
        {
            // Checked first so that nothing is serialized or sent when there is no session.
            if (Session is null)
            {
                return RpcResult<UpdateFoundMessage>.Failure(ErrorCode.NotConnected);
            }

            // The token is written onto the caller's own message object, and it must be set before
            // serialization because it travels inside the encrypted payload.
            message.SessionToken = Session.Token;

            // A null result from EncryptRequest is the only encryption-failure signal the code
            // checks.
            var encryptedRequest = Session.EncryptRequest(message.ToJsonBytes());
            if (encryptedRequest is null)
            {
                return RpcResult<UpdateFoundMessage>.Failure(ErrorCode.EncryptionFailed);
            }

            try
            {
                // No headers and no deadline are passed, so only the cancellation token bounds how
                // long this waits.
                var response = await Client.UpdatesFoundAsync(encryptedRequest, null, null, cancellationToken);
                // The typed reply is decrypted with the same session that encrypted the request.
                var result = DecryptResponse<UpdateFoundMessage>(CurrentSession, response);

                return result;
            }
            catch (RpcException e) when (e.StatusCode == StatusCode.Cancelled)
            {
                // A cancelled call is reported as InvalidRequest; RpcExceptions with any other
                // status are not caught and reach the caller.
                return RpcResult<UpdateFoundMessage>.Failure(ErrorCode.InvalidRequest);
            }
        }

        /// <inheritdoc />
        public async Task<RpcResult<UpdateDownloadedMessage>> UpdatesDownloaded(UpdateDownloadedMessage message, CancellationToken cancellationToken = default)
        {
            if (Session is null)
            {
                return RpcResult<UpdateDownloadedMessage>.Failure(ErrorCode.NotConnected);
            }

            message.SessionToken = Session.Token;

            var encryptedRequest = Session.EncryptRequest(message.ToJsonBytes());
            if (encryptedRequest is null)
            {
                return RpcResult<UpdateDownloadedMessage>.Failure(ErrorCode.EncryptionFailed);
            }

            try
            {
                var response = await Client.UpdatesDownloadedAsync(encryptedRequest, null, null, cancellationToken);
                var result = DecryptResponse<UpdateDownloadedMessage>(CurrentSession, response);
                return result;
            }
            catch (RpcException e) when (e.StatusCode == StatusCode.Cancelled)
            {
                return RpcResult<UpdateDownloadedMessage>.Failure(ErrorCode.InvalidRequest);
            }
        }

        /// <inheritdoc />
        public async Task<RpcResult> NoUpdatesFound(CancellationToken cancellationToken = default)
        {
            if (Session is null)
            {
                return RpcResult.Failure(ErrorCode.NotConnected);
            }

            // There is no caller payload for this notification, so a minimal message is built that
            // carries only the session token.
            var request = new SimpleServerRequestMessage
            {
                SessionToken = Session.Token,
            };

            var encryptedRequest = Session.EncryptRequest(request.ToJsonBytes());
            if (encryptedRequest is null)
            {
                return RpcResult.Failure(ErrorCode.EncryptionFailed);
            }

            try
            {
                // The reply carries no data, so MakeRpcResultFromEmptyResponse turns it into a
                // plain success or failure result.
                return MakeRpcResultFromEmptyResponse(await Client.NoUpdatesFoundAsync(encryptedRequest, null, null, cancellationToken));
            }
            catch (RpcException e) when (e.StatusCode == StatusCode.Cancelled)
            {
                return RpcResult.Failure(ErrorCode.InvalidRequest);
            }
        }

        /// <inheritdoc />
        public async Task<RpcResult> UpdatesInstalled(UpdateInstallResultMessage message, CancellationToken cancellationToken = default)
        {
            if (Session is null)
            {
                return RpcResult.Failure(ErrorCode.NotConnected);
            }

            // The installed, shutdown-required, reboot-required and failed-to-install calls all
            // take UpdateInstallResultMessage and stamp the token onto it the same way; they
            // differ only in the RPC they invoke.
            message.SessionToken = Session.Token;

            var encryptedRequest = Session.EncryptRequest(message.ToJsonBytes());
            if (encryptedRequest is null)
            {
                return RpcResult.Failure(ErrorCode.EncryptionFailed);
            }

            try
            {
                return MakeRpcResultFromEmptyResponse(await Client.UpdatesInstalledAsync(encryptedRequest, null, null, cancellationToken));
            }
            catch (RpcException e) when (e.StatusCode == StatusCode.Cancelled)
            {
                return RpcResult.Failure(ErrorCode.InvalidRequest);
            }
        }

        /// <inheritdoc />
        public async Task<RpcResult> AppShutdownRequired(UpdateInstallResultMessage message, CancellationToken cancellationToken = default)
        {
            if (Session is null)
            {
                return RpcResult.Failure(ErrorCode.NotConnected);
            }

            message.SessionToken = Session.Token;

            // Session cannot be null here because of the check above, so a null encryptedRequest
            // still means encryption failed.
            var encryptedRequest = Session?.EncryptRequest(message.ToJsonBytes());
            if (encryptedRequest is null)
            {
                return RpcResult.Failure(ErrorCode.EncryptionFailed);
            }

            try
            {
                // Same empty-reply handling as UpdatesInstalled, but sent on the shutdown-required
                // RPC.
                return MakeRpcResultFromEmptyResponse(await Client.AppShutdownRequiredAsync(encryptedRequest, null, null, cancellationToken));
            }
            catch (RpcException e) when (e.StatusCode == StatusCode.Cancelled)
            {
                return RpcResult.Failure(ErrorCode.InvalidRequest);
            }
        }

        /// <inheritdoc />
        public async Task<RpcResult> SystemRebootRequired(UpdateInstallResultMessage message, CancellationToken cancellationToken = default)
        {
            if (Session is null)
            {
                return RpcResult.Failure(ErrorCode.NotConnected);
            }

            message.SessionToken = Session.Token;

            var encryptedRequest = Session?.EncryptRequest(message.ToJsonBytes());
            if (encryptedRequest is null)
            {
                return RpcResult.Failure(ErrorCode.EncryptionFailed);
            }

            try
            {
                // Same empty-reply handling, sent on the reboot-required RPC.
                return MakeRpcResultFromEmptyResponse(await Client.SystemRebootRequiredAsync(encryptedRequest, null, null, cancellationToken));
            }
            catch (RpcException e) when (e.StatusCode == StatusCode.Cancelled)
            {
                return RpcResult.Failure(ErrorCode.InvalidRequest);
            }
        }

        /// <inheritdoc />
        public async Task<RpcResult> UpdatesFailedToInstall(UpdateInstallResultMessage message, CancellationToken cancellationToken = default)
        {
            if (Session is null)
            {
                return RpcResult.Failure(ErrorCode.NotConnected);
            }

            message.SessionToken = Session.Token;

            var encryptedRequest = Session?.EncryptRequest(message.ToJsonBytes());
            if (encryptedRequest is null)
            {
                return RpcResult.Failure(ErrorCode.EncryptionFailed);
            }

            try
            {
                // Same empty-reply handling, sent on the failed-to-install RPC.
                return MakeRpcResultFromEmptyResponse(await Client.UpdatesFailedToInstallAsync(encryptedRequest, null, null, cancellationToken));
            }
            catch (RpcException e) when (e.StatusCode == StatusCode.Cancelled)
            {
                return RpcResult.Failure(ErrorCode.InvalidRequest);
            }
        }
    }
}
