/*
 * Sends update-progress messages to the center through a gRPC client that CreatePipeClient builds
 * on the given channel. Each message is encrypted with a session supplied at construction, not
 * negotiated. Every public method hands its message and the matching generated call to one of two
 * Send overloads: one decrypts a typed reply, the other turns an empty reply into a plain result.
 * Both overloads stamp the session token on the message and encrypt its JSON. A missing session, a
 * failed encryption or a cancelled call is reported as a failure result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using Melranex.Communication.Grpc;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Core;
using Melranex.Communication.Ipc.Core.Abstract;
using Melranex.Communication.Ipc.Core.Data;
using Melranex.Communication.Ipc.Grpc;
using Melranex.Communication.UpdateService.BrareVanCenter.Data.Json;
using Melranex.Communication.UpdateService.BrareVanCenter.Interfaces;
using Melranex.Communication.UpdateService.Data;

namespace Melranex.Communication.UpdateService.BrareVanCenter.Product;

/// <summary>
/// Talks to the center over the product communication API on the center's own pipe, with the
/// session the center made with the update service, as ProductIpcClient does for a product.
/// </summary>
public class BrareVanCenterIpcClient : IpcClientBase, IBrareVanCenterIpcClient
{
    /// <summary>
    /// Generated gRPC client; every call passes null headers and no deadline, so only the
    /// cancellation token limits how long a call can wait.
    /// </summary>
    private readonly ProductCommunicationService.ProductCommunicationServiceClient _client;

    public BrareVanCenterIpcClient(string channel, RpcSession session)
    {
        // The timeout reaches CreatePipeClient in whole milliseconds; the cast drops any fraction.
        _client = new ProductCommunicationService.ProductCommunicationServiceClient(
            CreatePipeClient(channel, (int)Constants.PipeConnectionTimeout.TotalMilliseconds));
        // The session comes from the caller; nothing in this class replaces it.
        CurrentSession = session;
    }

    public Guid SessionToken => CurrentSession.Token;

    /// <summary>
    /// Key exchange always fails with UnknownError, because this client uses the session it was
    /// given instead of negotiating one.
    /// </summary>
    protected override Task<KeyExchangeResult> OnExchangeSessionKeysAsync(byte[] publicKeyBytes) =>
        Task.FromResult(MakeKeyExchangeResultFailure(ErrorCode.UnknownError));

    /// <summary>
    /// The typed reply is decrypted into the same message type that was sent.
    /// </summary>
    public Task<RpcResult<ProductUpdateFoundMessage>> UpdatesFound(ProductUpdateFoundMessage message, CancellationToken cancellationToken = default) =>
        Send(message, (request, ct) => _client.UpdatesFoundAsync(request, null, null, ct), cancellationToken);

    public Task<RpcResult<ProductUpdateDownloadedMessage>> UpdatesDownloaded(ProductUpdateDownloadedMessage message, CancellationToken cancellationToken = default) =>
        Send(message, (request, ct) => _client.UpdatesDownloadedAsync(request, null, null, ct), cancellationToken);

    /// <summary>
    /// Calls whose reply is EmptyResponse resolve to the second Send overload and return an untyped
    /// RpcResult.
    /// </summary>
    public Task<RpcResult> NoUpdatesFound(ProductNoUpdateFoundMessage message, CancellationToken cancellationToken = default) =>
        Send(message, (request, ct) => _client.NoUpdatesFoundAsync(request, null, null, ct), cancellationToken);

    public Task<RpcResult> UpdatesInstalled(ProductUpdateInstallResultMessage message, CancellationToken cancellationToken = default) =>
        Send(message, (request, ct) => _client.UpdatesInstalledAsync(request, null, null, ct), cancellationToken);

    public Task<RpcResult> AppShutdownRequired(ProductUpdateInstallResultMessage message, CancellationToken cancellationToken = default) =>
        Send(message, (request, ct) => _client.AppShutdownRequiredAsync(request, null, null, ct), cancellationToken);

    public Task<RpcResult> SystemRebootRequired(ProductUpdateInstallResultMessage message, CancellationToken cancellationToken = default) =>
        Send(message, (request, ct) => _client.SystemRebootRequiredAsync(request, null, null, ct), cancellationToken);

    public Task<RpcResult> UpdatesFailedToInstall(ProductUpdateInstallResultMessage message, CancellationToken cancellationToken = default) =>
        Send(message, (request, ct) => _client.UpdatesFailedToInstallAsync(request, null, null, ct), cancellationToken);

    private async Task<RpcResult<T>> Send<T>(T message, Func<EncryptedRequest, CancellationToken, AsyncUnaryCall<EncryptedResponse>> call,
        CancellationToken cancellationToken) where T : SessionMessage
    {
        if (CurrentSession is null)
        {
            return RpcResult<T>.Failure(ErrorCode.NotConnected);
        }
        // Writes the token onto the caller's message object, so sending changes the message.
        message.SessionToken = CurrentSession.Token;
        // A null request from EncryptRequest means encryption failed, and nothing is sent.
        var request = CurrentSession.EncryptRequest(message.ToJsonBytes());
        if (request is null)
        {
            return RpcResult<T>.Failure(ErrorCode.EncryptionFailed);
        }
        // Only an RpcException with status Cancelled is caught; other statuses and exceptions
        // reach the caller.
        try
        {
            return DecryptResponse<T>(CurrentSession, await call(request, cancellationToken));
        }
        catch (RpcException e) when (e.StatusCode == StatusCode.Cancelled)
        {
            // A cancelled call becomes a failure result rather than an exception.
            return RpcResult<T>.Failure(ErrorCode.InvalidRequest);
        }
    }

    /// <summary>
    /// Same steps as above, but the reply carries no payload, so MakeRpcResultFromEmptyResponse
    /// turns it into a result without any decryption.
    /// </summary>
    private async Task<RpcResult> Send<T>(T message, Func<EncryptedRequest, CancellationToken, AsyncUnaryCall<EmptyResponse>> call,
        CancellationToken cancellationToken) where T : SessionMessage
    {
        if (CurrentSession is null)
        {
            return RpcResult.Failure(ErrorCode.NotConnected);
        }
        message.SessionToken = CurrentSession.Token;
        var request = CurrentSession.EncryptRequest(message.ToJsonBytes());
        if (request is null)
        {
            return RpcResult.Failure(ErrorCode.EncryptionFailed);
        }
        try
        {
            return MakeRpcResultFromEmptyResponse(await call(request, cancellationToken));
        }
        catch (RpcException e) when (e.StatusCode == StatusCode.Cancelled)
        {
            return RpcResult.Failure(ErrorCode.InvalidRequest);
        }
    }
}
