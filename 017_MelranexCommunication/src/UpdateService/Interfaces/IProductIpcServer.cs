namespace Melranex.Communication.UpdateService.Interfaces
{
    using System;
    using System.Threading.Tasks;
    using Melranex.Communication.Ipc.Core;
    using Melranex.Communication.UpdateService.Data.Json;

    /// <summary>
    /// Product-side handlers for the same notifications IProductIpcClient sends, supplied as
    /// settable delegates rather than implemented as methods. Every handler returns a plain
    /// RpcResult, including those for found and downloaded updates, whose client methods return a
    /// typed result. No handler takes a CancellationToken. The four install handlers all receive
    /// the same UpdateInstallResultMessage type.
    /// </summary>
    public interface IProductIpcServer
    {
        /// <summary>
        /// Located on a Product, triggered by Windows Update Service.
        /// Returns Result for remote procedure call.
        /// </summary>
        Func<UpdateFoundMessage, Task<RpcResult>> OnUpdatesFound { get; set; }

        /// <summary>
        /// Located on a Product, triggered by Windows Update Service.
        /// Returns Result for remote procedure call.
        /// </summary>
        Func<UpdateDownloadedMessage, Task<RpcResult>> OnUpdatesDownloaded { get; set; }

        /// <summary>
        /// Located on a Product, triggered by Windows Update Service.
        /// Returns Result for remote procedure call.
        /// </summary>
        Func<Task<RpcResult>> OnNoUpdatesFound { get; set; }

        /// <summary>
        /// Located on a Product, triggered by Windows Update Service.
        /// Returns Result for remote procedure call.
        /// </summary>
        Func<UpdateInstallResultMessage, Task<RpcResult>> OnAppShutdownRequired { get; set; }

        /// <summary>
        /// Located on a Product, triggered by Windows Update Service.
        /// Returns Result for remote procedure call.
        /// </summary>
        Func<UpdateInstallResultMessage, Task<RpcResult>> OnSystemRebootRequired { get; set; }

        /// <summary>
        /// Located on a Product, triggered by Windows Update Service.
        /// Returns Result for remote procedure call.
        /// </summary>
        Func<UpdateInstallResultMessage, Task<RpcResult>> OnUpdatesInstalled { get; set; }

        /// <summary>
        /// Located on a Product, triggered by Windows Update Service.
        /// Returns Result for remote procedure call.
        /// </summary>
        Func<UpdateInstallResultMessage, Task<RpcResult>> OnUpdatesFailedToInstall { get; set; }

        /// <summary>
        /// Located on a Product. This service's API has no download-failure call, so nothing
        /// triggers it yet; products set it to be ready for one.
        /// </summary>
        Func<Task<RpcResult>> OnUpdatesFailedToDownload { get; set; }
    }
}
