/*
 * Builds a routing client whose chain runs a gzip interceptor, then an AES-CBC encryption
 * interceptor, then a gRPC transport on the prefixed channel. The transport is created on first
 * use and then shared by the request chain and by the session manager that the encryption
 * interceptor obtains. Get<T> hands out typed clients from that chain.
 */
using Melranex.Communication.Ipc.Chaining.Builders;
using Melranex.Communication.Ipc.Chaining.Encryption.Interceptors;
using Melranex.Communication.Ipc.Chaining.Encryption.Interfaces;
using Melranex.Communication.Ipc.Chaining.Interceptors;
using Melranex.Communication.Ipc.Chaining.Interfaces;
using Melranex.Communication.Ipc.Chaining.Routing.Builders;
using Melranex.Communication.Ipc.Chaining.Routing.Client;
using Melranex.Communication.Ipc.Chaining.Transport;

namespace Melranex.Communication.Ipc.Routing.Client;

public class MelranexIpcChainedClient
{
	private ChainableRoutingIpcClient _client;
	private GrpcTransportClient        _transportClient;
	public  string                     Channel { get; }

	private GrpcTransportClient Client => _transportClient ??= new GrpcTransportClient(Channel);

	public MelranexIpcChainedClient(string channel)
	{
		// For channel "orders" the stored Channel becomes V2\orders.
		Channel = $"V2\\{channel}";

		_client = new ChainableRoutingIpcClientBuilder()
		         .Add<GzipClientInterceptor>()
		         .Add<AesCbcEncryptionClientInterceptor>(GetClientSessionManager)
		         .Terminate(GetTransportClient)
		         .Build();
	}

	private GrpcTransportClient GetTransportClient()
	{
		return Client;
	}

	public T Get<T>()
		where T : class
	{
		return _client.Get<T>();
	}


	/// <summary>
	/// Each call builds a new session manager that terminates on the same shared transport.
	/// </summary>
	private IClientSessionManager GetClientSessionManager()
	{
		return new ClientSessionManagerBuilder()
		      .Terminate(GetTransportClient)
		      .Build();
	}
}
