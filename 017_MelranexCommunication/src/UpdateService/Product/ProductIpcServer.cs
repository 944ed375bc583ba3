/*
 * Receives product update notifications on an IPC endpoint derived from the session token and
 * hands each one to an assignable callback. The nested gRPC service class forwards every call to a
 * private handler on the parent. That handler decodes the request with the session, rejects a
 * session token that does not match, awaits the callback, and encodes the reply. Found and
 * downloaded notifications echo the decoded message back on success. The other notifications
 * return empty responses. Callbacks are read when each call arrives, so they can be assigned or
 * replaced after the server has started.
 */
using System;
using System.Threading.Tasks;
using Grpc.Core;
using Melranex.Communication.Grpc;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Core;
using Melranex.Communication.Ipc.Core.Abstract;
using Melranex.Communication.Ipc.Core.Json;
using Melranex.Communication.Ipc.Grpc;
using Melranex.Communication.UpdateService.Data.Json;
using Melranex.Communication.UpdateService.Interfaces;
using Melranex.Communication.UpdateService.Utils;

namespace Melranex.Communication.UpdateService.Product;

/// <summary>
/// Implementation of Product IPC server
/// </summary>
public class ProductIpcServer : IpcServerBase, IProductIpcServer
{
    /// <summary>
    /// Decodes every incoming request, and encrypts the echoed messages and error payloads sent
    /// back.
    /// </summary>
    private readonly RpcSession _session;
    /// <summary>
    /// Copied from the session at construction; each handler compares the decoded message's
    /// SessionToken against it before invoking a callback.
    /// </summary>
    private readonly Guid _sessionToken;

    /// <summary>
    /// Handlers for different product messages
    /// </summary>
    public Func<UpdateFoundMessage, Task<RpcResult>>? OnUpdatesFound { get; set; }
    public Func<UpdateDownloadedMessage, Task<RpcResult>>? OnUpdatesDownloaded { get; set; }
    /// <summary>
    /// Takes no argument because the handler decodes the no-updates request only to check its
    /// token.
    /// </summary>
    public Func<Task<RpcResult>>? OnNoUpdatesFound { get; set; }
    public Func<UpdateInstallResultMessage, Task<RpcResult>>? OnAppShutdownRequired { get; set; }
    public Func<UpdateInstallResultMessage, Task<RpcResult>>? OnSystemRebootRequired { get; set; }
    public Func<UpdateInstallResultMessage, Task<RpcResult>>? OnUpdatesInstalled { get; set; }
    public Func<UpdateInstallResultMessage, Task<RpcResult>>? OnUpdatesFailedToInstall { get; set; }
    public Func<Task<RpcResult>>? OnUpdatesFailedToDownload { get; set; }

    /// <summary>
    /// Found and downloaded notifications need a handler. With no callback set, they fail with
    /// Uninitialized, which the caller turns into an encrypted error response.
    /// </summary>
    private Task<RpcResult> InvokeUpdatesFound(UpdateFoundMessage updateInfo) => 
        OnUpdatesFound?.Invoke(updateInfo) ?? RpcResult.Failure(ErrorCode.Uninitialized).AsTask();

    private Task<RpcResult> InvokeUpdatesReady(UpdateDownloadedMessage updateInfo) => 
        OnUpdatesDownloaded?.Invoke(updateInfo) ?? RpcResult.Failure(ErrorCode.Uninitialized).AsTask();

    /// <summary>
    /// For installed, shutdown, reboot, failed-install and no-updates notifications, a missing
    /// callback counts as success, so the notification is still acknowledged.
    /// </summary>
    private Task<RpcResult> InvokeUpdatesInstalled(UpdateInstallResultMessage updateInfo) => 
        OnUpdatesInstalled?.Invoke(updateInfo) ?? RpcResult.Success().AsTask();

    private Task<RpcResult> InvokeAppShutdownRequired(UpdateInstallResultMessage updateInfo) => 
        OnAppShutdownRequired?.Invoke(updateInfo) ?? RpcResult.Success().AsTask();

    private Task<RpcResult> InvokeSystemRebootRequired(UpdateInstallResultMessage updateInfo) => 
        OnSystemRebootRequired?.Invoke(updateInfo) ?? RpcResult.Success().AsTask();

    private Task<RpcResult> InvokeNoUpdatesFound() => 
        OnNoUpdatesFound?.Invoke() ?? RpcResult.Success().AsTask();

    private Task<RpcResult> InvokeUpdatesFailedToInstall(UpdateInstallResultMessage updateInfo) => 
        OnUpdatesFailedToInstall?.Invoke(updateInfo) ?? RpcResult.Success().AsTask();

    /// <inheritdoc />
    public ProductIpcServer(RpcSession rpcSession)
        : base(IpcTools.EndpointFromSession(rpcSession.Token))
    {
        _session = rpcSession;
        _sessionToken = rpcSession.Token;
        // Called last, after both fields are assigned, so a request that arrives at once finds the
        // session ready. The endpoint came from the same token in the base constructor call.
        StartServer();
    }

    /// <inheritdoc />
    protected override bool VerifyNewClientConnection(int pid, string clientProcess) => true;

    /// <inheritdoc />
    protected override void BindService(ServiceBinderBase serviceBinder) =>
        ProductCommunicationService.BindService(serviceBinder, new ProductCommunicationServiceServer(this));

    /// <summary>
    /// Adapts the generated gRPC base class to the parent's private handlers; the ServerCallContext
    /// is not used.
    /// </summary>
    private class ProductCommunicationServiceServer: ProductCommunicationService.ProductCommunicationServiceBase
    {
        private readonly ProductIpcServer _parent;
        public ProductCommunicationServiceServer(ProductIpcServer parent) => _parent = parent;

        public override Task<EncryptedResponse> UpdatesFound(EncryptedRequest request, ServerCallContext context) =>
            _parent.UpdatesFound(request);
            
        public override Task<EncryptedResponse> UpdatesDownloaded(EncryptedRequest request, ServerCallContext context) =>
            _parent.UpdatesDownloaded(request);
        
        /// <summary>
        /// The request is still encrypted even though the reply is an EmptyResponse carrying only a
        /// status.
        /// </summary>
        public override Task<EmptyResponse> NoUpdatesFound(EncryptedRequest request, ServerCallContext context) => 
            _parent.NoUpdatesFound(request);
            
        public override Task<EmptyResponse> UpdatesInstalled(EncryptedRequest request, ServerCallContext context) =>
            _parent.UpdatesInstalled(request);
            
        public override Task<EmptyResponse> AppShutdownRequired(EncryptedRequest request, ServerCallContext context) =>
            _parent.AppShutdownRequired(request);
            
        public override Task<EmptyResponse> SystemRebootRequired(EncryptedRequest request, ServerCallContext context) =>
            _parent.SystemRebootRequired(request);
            
        public override Task<EmptyResponse> UpdatesFailedToInstall(EncryptedRequest request, ServerCallContext context) => 
            _parent.UpdatesFailedToInstall(request);
    }
    
    /// <summary>
    /// Handles an update-found notification and returns the decoded message re-encoded when the
    /// callback succeeds.
    /// </summary>
    private async Task<EncryptedResponse> UpdatesFound(EncryptedRequest request)
    {
        try
        {
            // Decryption and JSON parsing both happen here; a failure throws into the catch below.
            var updateInfo = DecodeRequest<UpdateFoundMessage>(request, _session);

            // Checked before the callback, so callbacks only ever see messages stamped with this
            // session's token.
            if (_sessionToken != updateInfo.SessionToken)
                return EncodeError(RpcResult.Failure(ErrorCode.InvalidSessionInfo, "Invalid session token provided."));

            var result = await InvokeUpdatesFound(updateInfo);

            // On success the same decoded message, including any fields the callback changed, is
            // encrypted and sent back. On failure the callback's error code and details are sent
            // instead.
            return result.IsSuccess
                ? EncodeResponse(updateInfo, _session)
                : EncodeError(result);
        }
        catch (Exception)
        {
            // Any exception lands here, including one thrown by the callback, and is reported as
            // ProtobufParseFailed.
            return MakeEncryptedFailure(ErrorCode.ProtobufParseFailed);
        }
    }
    
    /// <summary>
    /// Same flow as UpdatesFound, but for a finished download, using the downloaded callback and
    /// its Uninitialized default.
    /// </summary>
    private async Task<EncryptedResponse> UpdatesDownloaded(EncryptedRequest request)
    {
        try
        {
            var updateInfo = DecodeRequest<UpdateDownloadedMessage>(request, _session);
            if (_sessionToken != updateInfo.SessionToken)
                return EncodeError(RpcResult.Failure(ErrorCode.InvalidSessionInfo, "Invalid session token provided."));

            var result = await InvokeUpdatesReady(updateInfo);
            
            return result.IsSuccess
                ? EncodeResponse(updateInfo, _session)
                : EncodeError(result);
        }
        catch (Exception)
        {
            return MakeEncryptedFailure(ErrorCode.ProtobufParseFailed);
        }
    }
    
    /// <summary>
    /// Decodes a SimpleServerRequestMessage only to validate the session token; no payload reaches
    /// the callback.
    /// </summary>
    private async Task<EmptyResponse> NoUpdatesFound(EncryptedRequest request)
    {
        try
        {
            var requestMessage = DecodeRequest<SimpleServerRequestMessage>(request, _session);
            // The empty-response path reports only the error code, without the detail text used by
            // the encrypted path.
            if (_sessionToken != requestMessage.SessionToken)
                return MakeEmptyFailure(ErrorCode.InvalidSessionInfo);

            var result = await InvokeNoUpdatesFound();
            
            // Maps the callback's RpcResult onto the empty response's status.
            return MakeEmptyFromRpcResult(result);
        }
        catch (Exception)
        {
            return MakeEmptyFailure(ErrorCode.ProtobufParseFailed);
        }
    }
    
    /// <summary>
    /// Same decode, token-check and dispatch pattern as the other empty-response handlers, routed
    /// to the app-shutdown callback.
    /// </summary>
    private async Task<EmptyResponse> AppShutdownRequired(EncryptedRequest request)
    {
        try
        {
            var requestMessage = DecodeRequest<UpdateInstallResultMessage>(request, _session);
            if (_sessionToken != requestMessage.SessionToken)
                return MakeEmptyFailure(ErrorCode.InvalidSessionInfo);

            var result = await InvokeAppShutdownRequired(requestMessage);
            
            return MakeEmptyFromRpcResult(result);
        }
        catch (Exception)
        {
            return MakeEmptyFailure(ErrorCode.ProtobufParseFailed);
        }
    }
    
    /// <summary>
    /// Same pattern as AppShutdownRequired, routed to the system-reboot callback.
    /// </summary>
    private async Task<EmptyResponse> SystemRebootRequired(EncryptedRequest request)
    {
        try
        {
            var requestMessage = DecodeRequest<UpdateInstallResultMessage>(request, _session);
            if (_sessionToken != requestMessage.SessionToken)
                return MakeEmptyFailure(ErrorCode.InvalidSessionInfo);

            var result = await InvokeSystemRebootRequired(requestMessage);
            
            return MakeEmptyFromRpcResult(result);
        }
        catch (Exception)
        {
            return MakeEmptyFailure(ErrorCode.ProtobufParseFailed);
        }
    }
    
    /// <summary>
    /// Same pattern, routed to the installed callback; with none set, the result is success.
    /// </summary>
    private async Task<EmptyResponse> UpdatesInstalled(EncryptedRequest request)
    {
        try
        {
            var requestMessage = DecodeRequest<UpdateInstallResultMessage>(request, _session);
            if (_sessionToken != requestMessage.SessionToken)
                return MakeEmptyFailure(ErrorCode.InvalidSessionInfo);

            var result = await InvokeUpdatesInstalled(requestMessage);
            
            return MakeEmptyFromRpcResult(result);
        }
        catch (Exception)
        {
            return MakeEmptyFailure(ErrorCode.ProtobufParseFailed);
        }
    }
    
    /// <summary>
    /// Same pattern, routed to the failed-install callback; with none set, the result is also
    /// success.
    /// </summary>
    private async Task<EmptyResponse> UpdatesFailedToInstall(EncryptedRequest request)
    {
        try
        {
            var requestMessage = DecodeRequest<UpdateInstallResultMessage>(request, _session);
            if (_sessionToken != requestMessage.SessionToken)
                return MakeEmptyFailure(ErrorCode.InvalidSessionInfo);

            var result = await InvokeUpdatesFailedToInstall(requestMessage);
            
            return MakeEmptyFromRpcResult(result);
        }
        catch (Exception)
        {
            return MakeEmptyFailure(ErrorCode.ProtobufParseFailed);
        }
    }

    /// <summary>
    /// Packs the result's code and details into an ErrorMessage, serializes it to JSON bytes, and
    /// encrypts them with the session together with the result.
    /// </summary>
    private EncryptedResponse EncodeError(RpcResult rpcResult)
    {
        try
        {
            var resultMessage = new ErrorMessage { Code = rpcResult.ErrorCode, Details = rpcResult.ErrorDetails };
            var encodedData = resultMessage.ToJsonBytes();
            return _session.EncryptResponse(encodedData, rpcResult);
        }
        catch (Exception)
        {
            // If serializing or encrypting throws, the failure is built from the same RpcResult by
            // MakeEncryptedFailure.
            return MakeEncryptedFailure(rpcResult);
        }
    }
}
