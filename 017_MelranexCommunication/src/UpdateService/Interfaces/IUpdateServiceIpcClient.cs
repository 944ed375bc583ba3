namespace Melranex.Communication.UpdateService.Interfaces
{
    using System.Threading;
    using System.Threading.Tasks;
    using Melranex.Communication.Ipc.Core;
    using Melranex.Communication.UpdateService.Data.Json;

    /// <summary>
    /// Requests the product sends to the update service, the opposite direction from
    /// IProductIpcClient. GetServiceCapabilities is the only call taking neither a message nor a
    /// CancellationToken, so the caller cannot cancel it.
    /// </summary>
    public interface IUpdateServiceIpcClient
    {
        /// <summary>
        /// Synchronous form of GetSessionAsync; both yield an RpcSession.
        /// </summary>
        RpcSession GetSession();

        /// <summary>
        /// Task-based form, for callers that must not block while the session is obtained.
        /// </summary>
        Task<RpcSession> GetSessionAsync();

        /// <summary>
        /// Called by UI application, located on Product.
        /// Returns Result for remote procedure call.
        /// </summary>
        Task<RpcResult<Data.Json.GetLatestReleaseResponse>> GetLatestRelease(GetLatestReleaseMessage message, CancellationToken cancellationToken = default);

        /// <summary>
        /// Called by UI application, located on Product, to register into UpdateService.
        /// Returns Result for remote procedure call.
        /// </summary>
        Task<RpcResult> RegisterProduct(ProductRegistrationMessage message, CancellationToken cancellationToken = default);

        /// <summary>
        /// Called by UI application, located on Product.
        /// Returns Result for remote procedure call.
        /// </summary>
        Task<RpcResult> CheckForProductUpdates(CheckForProductUpdatesMessage message, CancellationToken cancellationToken = default);

        /// <summary>
        /// Called by UI application.
        /// Returns Result for remote procedure call.
        /// </summary>
        Task<RpcResult> Heartbeat(SimpleProductRequestMessage message, CancellationToken cancellationToken = default);

        /// <summary>
        /// Called by UI application.
        /// Returns Result for remote procedure call.
        /// </summary>
        Task<RpcResult<Data.Json.ServiceCapabilitiesMessage>> GetServiceCapabilities();
    }
}
