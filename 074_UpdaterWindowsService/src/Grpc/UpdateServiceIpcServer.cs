/*
 * Hosts the gRPC endpoint through which product clients fetch the latest release, register, ask
 * for update checks, send heartbeats and query service capabilities. A client is admitted only if
 * its executable exists, the process cache accepts its pid/path pair, and its file signature
 * verifies. The nested UpdaterServiceServer forwards each RPC to a private handler that resolves
 * the session, decodes the encrypted message and calls the owner's On* delegate. The server also
 * records which product name registered on each session token. When the base class reports an
 * expired session that has a recorded product, the entry is removed and SessionExpired is raised
 * with that name.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading.Tasks;
using Grpc.Core;
using Liberation.OS.InstalledProducts;
using Melranex.Communication.Grpc;
using Melranex.Communication.Ipc.Grpc;
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Core;
using Melranex.Communication.UpdateService;
using Melranex.Communication.UpdateService.Data.Json;
using Melranex.Communication.UpdateService.Utils;
using UpdaterWindowsService.Data;
using UpdaterWindowsService.Interfaces;
using UpdaterWindowsService.Internals;

namespace UpdaterWindowsService.Grpc
{
    internal class UpdateServiceIpcServer : IpcServerBase, IUpdateServiceIpcServer
    {
        /// <summary>
        /// Raised only for sessions that completed RegisterProduct successfully; sessions that
        /// never registered expire without an event.
        /// </summary>
        public event EventHandler<ProductSessionExpiredArgs> SessionExpired;

        /// <summary>
        /// The only delegate whose result carries a payload, which GetLatestRelease encodes back to
        /// the caller.
        /// </summary>
        public Func<RpcSession, GetLatestReleaseMessage, Task<RpcResult<GetLatestReleaseResponse>>> OnGetLatestRelease { get; set; }

        public Func<RpcSession, ProductRegistrationMessage, Task<RpcResult>> OnRegisterProduct { get; set; }

        public Func<RpcSession, CheckForProductUpdatesMessage, Task<RpcResult>> OnCheckForProductUpdates { get; set; }

        public Func<RpcSession, SimpleProductRequestMessage, Task<RpcResult>> OnProductHeartbeat { get; set; }

        private readonly IProcessCache _processCache;
        /// <summary>
        /// Maps a session token to the product name from the latest successful registration on that
        /// session; written by UpdateSessionProduct and emptied per token by OnSessionExpired.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, string> _productSessions = new ConcurrentDictionary<Guid, string>();
        private static readonly ILog _logger = LogProvider.GetCurrentClassLogger();

        private Task<RpcResult<GetLatestReleaseResponse>> InvokeGetLatestRelease(RpcSession session, GetLatestReleaseMessage getLatestReleaseMessage)
        {
            return OnGetLatestRelease?.Invoke(session, getLatestReleaseMessage)
                   ?? RpcResult<GetLatestReleaseResponse>.Failure(ErrorCode.NotImplemented).AsTask();
        }

        private Task<RpcResult> InvokeRegisterProduct(RpcSession session, ProductRegistrationMessage productRegistration)
        {
            return OnRegisterProduct?.Invoke(session, productRegistration)
                   ?? RpcResult.Failure(ErrorCode.NotImplemented).AsTask();
        }

        private Task<RpcResult> InvokeCheckForProductUpdates(RpcSession session, CheckForProductUpdatesMessage checkForUpdatesRequest)
        {
            return OnCheckForProductUpdates?.Invoke(session, checkForUpdatesRequest)
                   ?? RpcResult.Failure(ErrorCode.NotImplemented).AsTask();
        }

        /// <summary>
        /// Unlike the other delegates, a missing heartbeat handler counts as success, so heartbeats
        /// still refresh the session when OnProductHeartbeat is unset.
        /// </summary>
        private Task<RpcResult> InvokeProductHeartbeat(RpcSession session, SimpleProductRequestMessage heartbeat)
        {
            return OnProductHeartbeat?.Invoke(session, heartbeat)
                   ?? RpcResult.Success().AsTask();
        }

        /// <summary>
        /// The server starts before the owner can assign delegates or subscribe to SessionExpired;
        /// until then, calls fall back to the defaults in the Invoke helpers.
        /// </summary>
        public UpdateServiceIpcServer(string channel, IProcessCache processCache)
                : base(channel)
        {
            _processCache = processCache;
            StartServer();
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, so signature verification is reached
        /// only for an existing file whose pid/path pair the process cache supports.
        /// </summary>
        protected override bool VerifyNewClientConnection(int pid, string clientProcess)
        {
            _logger.Info("New client connecting: [{pid}] {clientProcess}.", pid, clientProcess);

            if (!File.Exists(clientProcess))
            {
                return false;
            }

            if (!_processCache.IsProcessSupported(pid, clientProcess))
            {
                return false;
            }

            return FileSignatureValidationHelper.VerifyFileSignature(clientProcess);
        }

        protected override void OnSessionExpired(Guid token, RpcSession session)
        {
            if (!_productSessions.ContainsKey(session.Token))
            {
                return;
            }

            // TryRemove both deletes the entry and yields the product name; if the entry is
            // already gone it returns false and no event is raised, so each recorded registration
            // raises SessionExpired at most once.
            if (!_productSessions.TryRemove(session.Token, out var productName))
            {
                return;
            }

            SessionExpired?.Invoke(
                    this,
                    new ProductSessionExpiredArgs(session, productName));
        }

        protected override void BindService(ServiceBinderBase serviceBinder)
        {
            Melranex.Communication.Grpc.UpdaterService.BindService(
                serviceBinder,
                new UpdaterServiceServer(this));
        }

        /// <summary>
        /// Thin adapter from the generated gRPC base class to the parent's private handlers; the
        /// ServerCallContext argument is not used by any override.
        /// </summary>
        private class UpdaterServiceServer : Melranex.Communication.Grpc.UpdaterService.UpdaterServiceBase
        {
            private readonly UpdateServiceIpcServer _parent;

            public UpdaterServiceServer(UpdateServiceIpcServer parent)
            {
                _parent = parent;
            }

            public override Task<ECDHPublicKeyResponse> ExchangeSessionKeys(ECDHPublicKeyRequest request, ServerCallContext context)
            {
                return Task.FromResult(_parent.ExchangeSessionKeys(request));
            }

            public override Task<EncryptedResponse> GetLatestRelease(EncryptedRequest request, ServerCallContext context)
            {
                return _parent.GetLatestRelease(request);
            }

            public override Task<EmptyResponse> RegisterProduct(EncryptedRequest request, ServerCallContext context)
            {
                return _parent.RegisterProduct(request);
            }

            public override Task<EmptyResponse> ProductHeartbeat(EncryptedRequest request, ServerCallContext context)
            {
                return _parent.ProductHeartbeat(request);
            }

            public override Task<EmptyResponse> CheckForProductUpdates(EncryptedRequest request, ServerCallContext context)
            {
                return _parent.CheckForProductUpdates(request);
            }

            /// <summary>
            /// The only RPC here that takes a plain EmptyRequest instead of an EncryptedRequest, so
            /// it needs no session.
            /// </summary>
            public override Task<ServiceCapabilitiesResponse> GetServiceCapabilities(EmptyRequest request, ServerCallContext context)
            {
                return Task.FromResult(_parent.GetServiceCapabilities());
            }
        }

        private async Task<EmptyResponse> RegisterProduct(EncryptedRequest request)
        {
            _logger.Info("RegisterProduct message received");
            try
            {
                var session = GetRequestSession(request);
                var message = DecodeRequest<ProductRegistrationMessage>(request, session);

                var result = await InvokeRegisterProduct(session, message);
                // A failed registration returns the delegate's failure unchanged and leaves any
                // product name already recorded for this session in place.
                if (!result.IsSuccess)
                {
                    return MakeEmptyFromRpcResult(result);
                }

                // Example: a session registers as A, then as B; the second call replaces A with B,
                // so an expiry afterwards reports B.
                UpdateSessionProduct(session, message.Name);
                // The response is rebuilt as a plain success here; at this point result is known
                // to be successful.
                return MakeEmptySuccess();
            }
            catch (UnauthorizedAccessException ex)
            {
                _logger.Debug(ex.Message);
                return MakeEmptyFailure(ErrorCode.UnauthorizedAccess);
            }
            catch (Exception ex)
            {
                _logger.Error("An error has occurred when handling RegisterProduct request.", ex);
                return MakeEmptyFailure(ErrorCode.InternalError);
            }
        }

        private async Task<EmptyResponse> CheckForProductUpdates(EncryptedRequest request)
        {
            _logger.Info("CheckForProductUpdates message received");
            try
            {
                var session = GetRequestSession(request);
                var checkForUpdatesRequest = DecodeRequest<CheckForProductUpdatesMessage>(request, session);

                // The delegate's result, success or failure, is passed straight through; the
                // session is neither refreshed nor tagged here.
                var checkForUpdateResult = await InvokeCheckForProductUpdates(session, checkForUpdatesRequest);
                return MakeEmptyFromRpcResult(checkForUpdateResult);
            }
            catch (UnauthorizedAccessException ex)
            {
                _logger.Debug(ex.Message);
                return MakeEmptyFailure(ErrorCode.UnauthorizedAccess);
            }
            catch (Exception ex)
            {
                _logger.Error("An error has occurred when handling CheckForProductUpdates request.", ex);
                return MakeEmptyFailure(ErrorCode.InternalError);
            }
        }

        private async Task<EncryptedResponse> GetLatestRelease(EncryptedRequest request)
        {
            _logger.Info("GetLatestRelease message received");
            try
            {
                var session = GetRequestSession(request);
                var getLatestReleaseMessage = DecodeRequest<GetLatestReleaseMessage>(request, session);

                var getLatestReleaseResult = await InvokeGetLatestRelease(session, getLatestReleaseMessage);
                // A failed result becomes an encrypted failure response with no payload; on
                // success the message is encoded for this session by EncodeResponse.
                if (!getLatestReleaseResult.IsSuccess)
                {
                    return MakeEncryptedFailure(getLatestReleaseResult);
                }

                return EncodeResponse(
                        getLatestReleaseResult.Message,
                        session);
            }
            catch (UnauthorizedAccessException ex)
            {
                _logger.Debug(ex.Message);
                return MakeEncryptedFailure(ErrorCode.UnauthorizedAccess);
            }
            catch (Exception ex)
            {
                _logger.Error("An error has occurred when handling GetLatestRelease request.", ex);
                return default;
            }
        }

        private async Task<EmptyResponse> ProductHeartbeat(EncryptedRequest request)
        {
            _logger.Info("ProductHeartbeat message received");
            try
            {
                var session = GetRequestSession(request);
                var productStatusMessage = DecodeRequest<SimpleProductRequestMessage>(request, session);

                var result = await InvokeProductHeartbeat(session, productStatusMessage);
                // Because the fallback result is Success, a heartbeat with no delegate assigned
                // still refreshes the session.
                if (result.IsSuccess)
                {
                    RefreshRpcSession(session);
                }

                return MakeEmptyFromRpcResult(result);
            }
            catch (UnauthorizedAccessException ex)
            {
                _logger.Debug(ex.Message);
                return MakeEmptyFailure(ErrorCode.UnauthorizedAccess);
            }
            catch (Exception ex)
            {
                _logger.Error("An error has occurred when handling ProductHeartbeat request.", ex);
                return MakeEmptyFailure(ErrorCode.InternalError);
            }
        }

        /// <summary>
        /// Capabilities need no session lookup or decoding; if building them throws, an empty
        /// response with default fields is returned.
        /// </summary>
        private ServiceCapabilitiesResponse GetServiceCapabilities()
        {
            _logger.Info("GetServiceCapabilities message received");
            try
            {
                return UpdateServiceCapabilities.GetCapabilities();
            }
            catch (Exception e)
            {
                _logger.Error("An error has occurred when handling GetServiceCapabilities request.", e);
                return new ServiceCapabilitiesResponse();
            }
        }

        /// <summary>
        /// Any name already stored for the token is removed before the add, so the most recent
        /// successful registration on a session is the one kept.
        /// </summary>
        private void UpdateSessionProduct(RpcSession session, string productName)
        {
            if (_productSessions.ContainsKey(session.Token))
            {
                _productSessions.TryRemove(session.Token, out _);
            }

            _productSessions.TryAdd(session.Token, productName);
        }
    }
}
