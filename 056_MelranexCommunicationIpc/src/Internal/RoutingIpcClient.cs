/*
 * Wraps a gRPC routing service client, built over a pipe channel, and forwards routable requests
 * either synchronously or asynchronously, logging each route at debug level. One cancellation
 * source is shared by every call, so CancelExecution or Dispose cancels all calls in flight and
 * any made afterwards. Session key exchange is not supported here.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using Melranex.Communication.Grpc.Routing;
using Melranex.Communication.Ipc.Annotations.Logging;
using Melranex.Communication.Ipc.Core;
using Melranex.Communication.Ipc.Core.Data;

namespace Melranex.Communication.Ipc.Internal;

internal class RoutingIpcClient : IpcClientBase, IDisposable
{
	private readonly RoutingIpcService.RoutingIpcServiceClient _client;
	private readonly CancellationTokenSource                   _cancelSource = new();

	public RoutingIpcClient(string channel)
	{
		_client = new RoutingIpcService.RoutingIpcServiceClient(CreatePipeClient(channel, 5000));
	}

	internal void CancelExecution()
	{
		_cancelSource.Cancel();
	}

	protected override Task<KeyExchangeResult> OnExchangeSessionKeysAsync(byte[] publicKeyBytes)
	{
		throw new NotSupportedException();
	}

	internal RoutableIpcResponse ExecuteRequest(RoutableIpcRequest request)
	{
		this.GetLogger().Debug(() => "Calling " + request.Route);
		return _client.ExecuteRequest(request, cancellationToken: _cancelSource.Token);
	}

	internal async Task<RoutableIpcResponse> ExecuteRequestAsync(RoutableIpcRequest request)
	{
		this.GetLogger().Debug(() => "Calling " + request.Route);
		return await _client.ExecuteRequestAsync(request, cancellationToken: _cancelSource.Token);
	}

	public void Dispose()
	{
		// Cancelling before disposing lets pending calls observe cancellation before the source is
		// released.
		_cancelSource.Cancel();
		_cancelSource.Dispose();
	}
}
