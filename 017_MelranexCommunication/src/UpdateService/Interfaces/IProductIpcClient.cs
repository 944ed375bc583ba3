namespace Melranex.Communication.UpdateService.Interfaces
{
    using System.Threading;
    using System.Threading.Tasks;
    using Melranex.Communication.Ipc.Core;
    using Melranex.Communication.UpdateService.Data.Json;

    /// <summary>
    /// Calls the service makes to reach the product, one per notification. Only UpdatesFound and
    /// UpdatesDownloaded return a typed result carrying their message type; the others return a
    /// bare RpcResult. NoUpdatesFound sends no payload. The four install outcomes (installed,
    /// shutdown, reboot, failed) all share UpdateInstallResultMessage, so the method called, not
    /// the message type, tells them apart. Each call takes an optional cancellation token.
    /// </summary>
    public interface IProductIpcClient
    {
        /// <summary>
        /// Located on a Product, triggered by Windows Update Service.
        /// Returns Result for remote procedure call.
        /// </summary>
        Task<RpcResult<Data.Json.UpdateFoundMessage>> UpdatesFound(UpdateFoundMessage message, CancellationToken cancellationToken = default);

        /// <summary>
        /// Located on a Product, triggered by Windows Update Service.
        /// Returns Result for remote procedure call.
        /// </summary>
        Task<RpcResult<Data.Json.UpdateDownloadedMessage>> UpdatesDownloaded(UpdateDownloadedMessage message, CancellationToken cancellationToken = default);

        /// <summary>
        /// Located on a Product, triggered by Windows Update Service.
        /// Returns Result for remote procedure call.
        /// </summary>
        Task<RpcResult> NoUpdatesFound(CancellationToken cancellationToken = default);

        /// <summary>
        /// Located on a Product, triggered by Windows Update Service.
        /// Returns Result for remote procedure call.
        /// </summary>
        Task<RpcResult> UpdatesInstalled(UpdateInstallResultMessage message, CancellationToken cancellationToken = default);

        /// <summary>
        /// Located on a Product, triggered by Windows Update Service.
        /// Returns Result for remote procedure call.
        /// </summary>
        Task<RpcResult> AppShutdownRequired(UpdateInstallResultMessage message, CancellationToken cancellationToken = default);

        /// <summary>
        /// Located on a Product, triggered by Windows Update Service.
        /// Returns Result for remote procedure call.
        /// </summary>
        Task<RpcResult> SystemRebootRequired(UpdateInstallResultMessage message, CancellationToken cancellationToken = default);

        /// <summary>
        /// Located on a Product, triggered by Windows Update Service.
        /// Returns Result for remote procedure call.
        /// </summary>
        Task<RpcResult> UpdatesFailedToInstall(UpdateInstallResultMessage message, CancellationToken cancellationToken = default);
    }
}
