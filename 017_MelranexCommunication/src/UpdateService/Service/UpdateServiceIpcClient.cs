/*
 * Talks to the update service over a pipe-based gRPC channel, sending product registration, update
 * checks, heartbeats and latest-release queries as encrypted JSON. It supplies the key-exchange
 * step as the OnExchangeSessionKeysAsync override, which sends a public key and returns the
 * server's key and session token. Each session-bound call first awaits AcquireSessionAsync,
 * returns NotConnected if no session is available afterwards, and maps a cancelled RPC to
 * InvalidRequest. GetServiceCapabilities is the exception: it needs no session, sends an
 * unencrypted request under its own timeout, and turns any other failure into
 * UnableToConnectToPipe.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using static Melranex.Communication.Grpc.UpdaterService;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Core;
using Melranex.Communication.Ipc.Core.Data;
using Melranex.Communication.Ipc.Grpc;
using Melranex.Communication.UpdateService.Data;
using Melranex.Communication.UpdateService.Data.Json;
using Melranex.Communication.UpdateService.Interfaces;

namespace Melranex.Communication.UpdateService.Service
{
    /// <summary>
    ///  Provides asynchronous functionality for sending updates to the Update service.
    /// </summary>
    public class UpdateServiceIpcClient : IpcClientBase, IUpdateServiceIpcClient
    {
        /// <summary>
        /// Gets object containing the client for the Updater service.
        /// </summary>
        protected readonly UpdaterServiceClient Client;

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateServiceIpcClient"/> class.
        /// </summary>
        /// <param name="channel">The channel name.</param>
        public UpdateServiceIpcClient(string channel)
        {
            // The timeout is converted to whole milliseconds with the fraction dropped, for
            // example 3.7 seconds becomes 3700.
            Client = new UpdaterServiceClient(CreatePipeClient(channel, (int)Constants.PipeConnectionTimeout.TotalMilliseconds));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateServiceIpcClient"/> class.
        /// </summary>
        /// <param name="channel">The channel name.</param>
        /// <param name="session">The session object.</param>
        public UpdateServiceIpcClient(string channel, RpcSession session) : this(channel)
        {
            // Chaining to the single-argument constructor creates the pipe client first, and only
            // then is the supplied session stored in base state.
            CurrentSession = session;
        }

        /// <inheritdoc />
        public RpcSession GetSession()
        {
            // Blocking counterpart of GetSessionAsync; it returns whatever CurrentSession holds
            // after acquisition, which can be null.
            AcquireSession();
            return CurrentSession;
        }

        /// <inheritdoc />
        public async Task<RpcSession> GetSessionAsync()
        {
            await AcquireSessionAsync();
            return CurrentSession;
        }

        /// <inheritdoc />
        protected override async Task<KeyExchangeResult> OnExchangeSessionKeysAsync(byte[] publicKeyBytes)
        {
            // The reply's Success flag decides the result: on success the server key and token
            // ByteStrings are copied into arrays, and on failure the wire error number is cast
            // straight to ErrorCode.
            var response = await Client.ExchangeSessionKeysAsync(MakeNewPublicKeyRequest(publicKeyBytes));
            return response.Success ? MakeKeyExchangeResultSuccess(response.ServerPublicKey.ToByteArray(), response.SessionToken.ToByteArray())
                 : MakeKeyExchangeResultFailure((ErrorCode) response.ErrorCode);
        }

        /// <inheritdoc />
        public async Task<RpcResult<GetLatestReleaseResponse>> GetLatestRelease(GetLatestReleaseMessage message, CancellationToken cancellationToken = default)
        {
            // Acquisition runs before every session-bound call, and the null check after it covers
            // the case where no session resulted.
            await AcquireSessionAsync();

            if (CurrentSession is null) return RpcResult<GetLatestReleaseResponse>.Failure(ErrorCode.NotConnected);

            var encryptedRequest = CurrentSession.EncryptRequest(message.ToJsonBytes());
            if (encryptedRequest is null) return RpcResult<GetLatestReleaseResponse>.Failure(ErrorCode.EncryptionFailed);

            try
            {
                var encryptedResponse = await Client.GetLatestReleaseAsync(encryptedRequest, null, null, cancellationToken);

                var ret = DecryptResponse<GetLatestReleaseResponse>(CurrentSession, encryptedResponse);

                // A null result or any failed decryption result is replaced by DecryptionFailed,
                // so a more specific failure code from DecryptResponse is not passed to the
                // caller.
                return ret is not null && ret.IsSuccess ? ret : RpcResult<GetLatestReleaseResponse>.Failure(ErrorCode.DecryptionFailed);
            }
            catch (RpcException e) when (e.StatusCode == StatusCode.Cancelled)
            {
                return RpcResult<GetLatestReleaseResponse>.Failure(ErrorCode.InvalidRequest);
            }
        }

        /// <inheritdoc />
        public async Task<RpcResult> RegisterProduct(ProductRegistrationMessage message, CancellationToken cancellationToken = default)
        {
            await AcquireSessionAsync();

            if (CurrentSession is null) return RpcResult.Failure(ErrorCode.NotConnected);

            var encryptedRequest = CurrentSession.EncryptRequest(message.ToJsonBytes());
            if (encryptedRequest is null) return RpcResult.Failure(ErrorCode.EncryptionFailed);
            try
            {
                // The registration reply carries no data, so only success or failure is reported.
                return MakeRpcResultFromEmptyResponse(await Client.RegisterProductAsync(encryptedRequest, null, null, cancellationToken));
            }
            catch (RpcException e) when (e.StatusCode == StatusCode.Cancelled)
            {
                return RpcResult.Failure(ErrorCode.InvalidRequest);
            }
        }

        /// <inheritdoc />
        public async Task<RpcResult> CheckForProductUpdates(CheckForProductUpdatesMessage message, CancellationToken cancellationToken = default)
        {
            await AcquireSessionAsync();

            if (CurrentSession is null)
                return RpcResult.Failure(ErrorCode.NotConnected);

            var encryptedRequest = CurrentSession.EncryptRequest(message.ToJsonBytes());
            if (encryptedRequest is null)
                return RpcResult.Failure(ErrorCode.EncryptionFailed);

            try
            {
                // Update checks get the same empty-reply mapping; any findings are not returned by
                // this call.
                return MakeRpcResultFromEmptyResponse(await Client.CheckForProductUpdatesAsync(encryptedRequest, null, null, cancellationToken));
            }
            catch (RpcException e) when (e.StatusCode == StatusCode.Cancelled)
            {
                return RpcResult.Failure(ErrorCode.InvalidRequest);
            }
        }

        /// <inheritdoc />
        public async Task<RpcResult> Heartbeat(SimpleProductRequestMessage message, CancellationToken cancellationToken = default)
        {
            await AcquireSessionAsync();

            if (CurrentSession is null)
                return RpcResult.Failure(ErrorCode.NotConnected);

            var encryptedRequest = CurrentSession.EncryptRequest(message.ToJsonBytes());
            if (encryptedRequest is null)
                return RpcResult.Failure(ErrorCode.EncryptionFailed);

            try
            {
                // Heartbeat is sent on the ProductHeartbeatAsync RPC.
                return MakeRpcResultFromEmptyResponse(await Client.ProductHeartbeatAsync(encryptedRequest, null, null, cancellationToken));
            }
            catch (RpcException e) when (e.StatusCode == StatusCode.Cancelled)
            {
                return RpcResult.Failure(ErrorCode.InvalidRequest);
            }
        }

        /// <summary>
        /// Unlike the other calls, this takes no cancellation token and does not acquire a session.
        /// </summary>
        public async Task<RpcResult<ServiceCapabilitiesMessage>> GetServiceCapabilities()
        {
            // The method creates its own timeout source, which is disposed when the method exits.
            using var cts = new CancellationTokenSource(Constants.IpcTimeout);

            try
            {
                // An EmptyRequest is sent unencrypted, so capabilities can be queried before any
                // session exists.
                var capabilities = await Client.GetServiceCapabilitiesAsync(new EmptyRequest(), null, null, cts.Token);

                return RpcResult<ServiceCapabilitiesMessage>.Success(ServiceCapabilitiesMessage.FromCapabilitiesResponse(capabilities));
            }
            catch (RpcException e) when (e.StatusCode == StatusCode.Cancelled)
            {
                // When the IpcTimeout expires, the cancelled call surfaces here and is reported as
                // InvalidRequest.
                return RpcResult<ServiceCapabilitiesMessage>.Failure(ErrorCode.InvalidRequest);
            }
            catch (Exception)
            {
                // Every other exception, including RpcExceptions with other statuses, is reported
                // as UnableToConnectToPipe.
                return RpcResult<ServiceCapabilitiesMessage>.Failure(ErrorCode.UnableToConnectToPipe);
            }
        }
    }
}
