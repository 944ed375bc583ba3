/*
 * Hosts the gRPC endpoint that BrareVanCenter clients call to install products and extensions,
 * register, and send heartbeats. The constructor starts the server on the given channel. A client
 * is admitted only if its executable exists, the process cache accepts its pid/path pair, and its
 * file signature verifies. Each RPC goes through the nested adapter to a private handler on this
 * class, which resolves the session, decodes the encrypted request into its message type and
 * passes it to the matching On* delegate set by the owner. Delegate results become EmptyResponse
 * values, and exceptions become UnauthorizedAccess or InternalError failures.
 */
using System;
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
using Melranex.Communication.UpdateService.BrareVanCenter.Data.Json;
using Melranex.Communication.UpdateService.Utils;
using UpdaterWindowsService.Interfaces;
using UpdaterWindowsService.Internals;

namespace UpdaterWindowsService.Grpc
{
    internal class UpdateServiceBrareVanCenterIpcServer : IpcServerBase, IUpdateServiceBrareVanCenterIpcServer
    {
        private readonly IProcessCache _processCache;
        private static readonly ILog _logger = LogProvider.GetCurrentClassLogger();

        /// <summary>
        /// StartServer runs inside the constructor, before any caller can assign the On* delegates;
        /// a request handled before they are assigned receives NotImplemented.
        /// </summary>
        public UpdateServiceBrareVanCenterIpcServer(string channel, IProcessCache processCache)
                : base(channel)
        {
            _processCache = processCache;
            StartServer();
        }

        /// <summary>
        /// Set by the owner of this server; the RpcResult each delegate returns is turned into the
        /// EmptyResponse for the client.
        /// </summary>
        public Func<RpcSession, InstallProductMessage, Task<RpcResult>> OnInstallProduct { get; set; }

        public Func<RpcSession, InstallExtensionMessage, Task<RpcResult>> OnInstallExtension { get; set; }

        public Func<RpcSession, BrareVanCenterRegistrationMessage, Task<RpcResult>> OnRegister { get; set; }

        public Func<RpcSession, SimpleProductRequestMessage, Task<RpcResult>> OnHeartbeat { get; set; }

        /// <summary>
        /// Checks run in order and stop at the first failure: a missing file skips the cache
        /// lookup, and a pid/path pair the cache rejects never reaches signature verification.
        /// </summary>
        protected override bool VerifyNewClientConnection(int pid, string clientProcess)
        {
            _logger.Info("BrareVanCenter client connecting: [{Pid}] {ClientProcess}", pid, clientProcess);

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

        /// <summary>
        /// When no delegate is assigned, ?. yields null and ?? substitutes an already completed
        /// NotImplemented failure, so callers never await a null task.
        /// </summary>
        private Task<RpcResult> InvokeInstallProduct(RpcSession session, InstallProductMessage productRegistration)
        {
            return OnInstallProduct?.Invoke(session, productRegistration)
                   ?? RpcResult.Failure(ErrorCode.NotImplemented).AsTask();
        }

        private Task<RpcResult> InvokeInstallExtension(RpcSession session, InstallExtensionMessage installExtension)
        {
            return OnInstallExtension?.Invoke(session, installExtension)
                   ?? RpcResult.Failure(ErrorCode.NotImplemented).AsTask();
        }

        private Task<RpcResult> InvokeRegister(RpcSession session, BrareVanCenterRegistrationMessage productRegistration)
        {
            return OnRegister?.Invoke(session, productRegistration)
                   ?? RpcResult.Failure(ErrorCode.NotImplemented).AsTask();
        }

        private Task<RpcResult> InvokeHeartbeat(RpcSession session, SimpleProductRequestMessage heartbeat)
        {
            return OnHeartbeat?.Invoke(session, heartbeat)
                   ?? RpcResult.Failure(ErrorCode.NotImplemented).AsTask();
        }

        /// <summary>
        /// Session lookup and decoding both happen inside the try, so a failure there is reported
        /// to the client the same way as a failure in the delegate.
        /// </summary>
        private async Task<EmptyResponse> InstallProduct(EncryptedRequest request)
        {
            _logger.Info("Install product message received");

            try
            {
                var session = GetRequestSession(request);
                var installProductMessage =
                        DecodeRequest<InstallProductMessage>(request, session);

                // ConfigureAwait(false) lets the rest of the handler continue on any thread
                // instead of a captured context.
                var result = await InvokeInstallProduct(session, installProductMessage)
                                                        .ConfigureAwait(false);
                return MakeEmptyFromRpcResult(result);
            }
            catch (UnauthorizedAccessException ex)
            {
                _logger.Debug(ex.Message);
                return MakeEmptyFailure(ErrorCode.UnauthorizedAccess);
            }
            catch (Exception ex)
            {
                _logger.Error("An error has occurred when handling InstallProduct request.", ex);
                return MakeEmptyFailure(ErrorCode.InternalError);
            }
        }

        private async Task<EmptyResponse> InstallExtension(EncryptedRequest request)
        {
            _logger.Info("Install extension message received");

            try
            {
                var session = GetRequestSession(request);
                var installExtensionMessage =
                        DecodeRequest<InstallExtensionMessage>(request, session);

                var result = await InvokeInstallExtension(session, installExtensionMessage)
                                                         .ConfigureAwait(false);
                return MakeEmptyFromRpcResult(result);
            }
            catch (UnauthorizedAccessException ex)
            {
                _logger.Debug(ex.Message);
                return MakeEmptyFailure(ErrorCode.UnauthorizedAccess);
            }
            catch (Exception ex)
            {
                _logger.Error("An error has occurred when handling InstallExtension request.", ex);
                return MakeEmptyFailure(ErrorCode.InternalError);
            }
        }

        private async Task<EmptyResponse> Register(EncryptedRequest request)
        {
            _logger.Info("Register message received");

            try
            {
                var session = GetRequestSession(request);
                var regMsg =
                        DecodeRequest<BrareVanCenterRegistrationMessage>(request, session);

                var result = await InvokeRegister(session, regMsg).ConfigureAwait(false);
                return MakeEmptyFromRpcResult(result);
            }
            catch (UnauthorizedAccessException ex)
            {
                _logger.Debug(ex.Message);
                return MakeEmptyFailure(ErrorCode.UnauthorizedAccess);
            }
            catch (Exception ex)
            {
                _logger.Error("An error has occurred when handling Register request.", ex);
                return MakeEmptyFailure(ErrorCode.InternalError);
            }
        }

        /// <summary>
        /// Only a successful result calls RefreshRpcSession; a failure, including NotImplemented
        /// when OnHeartbeat is unset, is still returned but leaves the session unrefreshed.
        /// </summary>
        private async Task<EmptyResponse> Heartbeat(EncryptedRequest request)
        {
            _logger.Info("Heartbeat message received");
            try
            {
                var session = GetRequestSession(request);
                var heartbeat = DecodeRequest<SimpleProductRequestMessage>(request, session);

                var result = await InvokeHeartbeat(session, heartbeat).ConfigureAwait(false);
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
                _logger.Error("An error has occurred when handling Heartbeat request.", ex);

                return MakeEmptyFailure(ErrorCode.InternalError);
            }
        }

        /// <summary>
        /// Registers the nested adapter with the gRPC service definition, so each RPC on that
        /// definition is routed back into this instance.
        /// </summary>
        protected override void BindService(ServiceBinderBase serviceBinder)
        {
            Melranex.Communication.Grpc.BrareVanCenterUpdaterService.BindService(
                    serviceBinder,
                    new BrareVanCenterUpdateServiceServer(this));
        }

        /// <summary>
        /// Thin adapter from the generated gRPC base class to the parent's private handlers; the
        /// ServerCallContext argument is not used by any override.
        /// </summary>
        private class BrareVanCenterUpdateServiceServer :
                Melranex.Communication.Grpc.BrareVanCenterUpdaterService
                    .BrareVanCenterUpdaterServiceBase
        {
            private readonly UpdateServiceBrareVanCenterIpcServer _parent;

            public BrareVanCenterUpdateServiceServer(UpdateServiceBrareVanCenterIpcServer parent)
            {
                _parent = parent;
            }

            /// <summary>
            /// Key exchange on the parent is synchronous, so its result is wrapped in a completed
            /// task.
            /// </summary>
            public override Task<ECDHPublicKeyResponse> ExchangeSessionKeys(
                    ECDHPublicKeyRequest request, ServerCallContext context)
            {
                return Task.FromResult(_parent.ExchangeSessionKeys(request));
            }

            public override Task<EmptyResponse> InstallProduct(
                    EncryptedRequest request, ServerCallContext context)
            {
                return _parent.InstallProduct(request);
            }

            public override Task<EmptyResponse> InstallExtension(
                    EncryptedRequest request, ServerCallContext context)
            {
                return _parent.InstallExtension(request);
            }

            /// <summary>
            /// The RPC named RegisterBrareVanProduct maps to the parent's Register handler.
            /// </summary>
            public override Task<EmptyResponse> RegisterBrareVanProduct(
                    EncryptedRequest request, ServerCallContext context)
            {
                return _parent.Register(request);
            }

            public override Task<EmptyResponse> Heartbeat(
                    EncryptedRequest request, ServerCallContext context)
            {
                return _parent.Heartbeat(request);
            }
        }
    }
}
