using Grpc.Core;
using Melranex.Communication.Grpc;
using Melranex.Communication.Ipc.Core;
using Melranex.Communication.Ipc.Grpc;
using Melranex.Communication.UpdateService.Data.Json;
using Melranex.Communication.UpdateService.Product;
using Melranex.Communication.UpdateService.Service;
using Melranex.Communication.UpdateService.Utils;

namespace LorbeRel.Tests.Ipc;

public class ProductUpdateIpcTests
{
    /// <summary>
    /// The update service's side (its real server lives in the updater part): it takes the key
    /// exchange and the registration, then tells the product over the product's own pipe that
    /// an update was found.
    /// </summary>
    private class UpdateServer : IpcServerBase
    {
        public UpdateServer(string channel) : base(channel) => StartServer();

        protected override bool VerifyNewClientConnection(int pid, string clientProcess) => true;

        protected override void BindService(ServiceBinderBase serviceBinder) =>
            UpdaterService.BindService(serviceBinder, new Service(this));

        private class Service : UpdaterService.UpdaterServiceBase
        {
            private readonly UpdateServer _parent;

            public Service(UpdateServer parent) => _parent = parent;

            public override Task<ECDHPublicKeyResponse> ExchangeSessionKeys(ECDHPublicKeyRequest request, ServerCallContext context) =>
                Task.FromResult(_parent.ExchangeSessionKeys(request));

            public override async Task<EmptyResponse> RegisterProduct(EncryptedRequest request, ServerCallContext context)
            {
                var session = _parent.GetRequestSession(request);
                var product = DecodeRequest<ProductRegistrationMessage>(request, session);
                var productClient = new ProductIpcClient(IpcTools.EndpointFromSession(session.Token), session);
                var result = await productClient.UpdatesFound(new UpdateFoundMessage { Title = product.Name, Version = "2.0.0" });
                return MakeEmptyFromRpcResult(result);
            }
        }
    }

    [Fact]
    public async Task RegisteredProductReceivesUpdateFound()
    {
        var channel = "MelranexUpdTest" + Guid.NewGuid().ToString("N");
        using var server = new UpdateServer(channel);
        var client = new UpdateServiceIpcClient(channel);
        var session = await client.GetSessionAsync();
        Assert.NotNull(session);

        using var productServer = new ProductIpcServer(session);
        var found = new TaskCompletionSource<UpdateFoundMessage>();
        productServer.OnUpdatesFound = message =>
        {
            found.SetResult(message);
            return Task.FromResult(RpcResult.Success());
        };

        var registered = await client.RegisterProduct(new ProductRegistrationMessage { Name = "Product", Version = "1.0.0" });

        Assert.True(registered.IsSuccess, registered.ErrorDetails);
        var message = await found.Task.WaitAsync(TimeSpan.FromSeconds(10));
        Assert.Equal(("Product", "2.0.0", session.Token), (message.Title, message.Version, message.SessionToken));
    }
}
