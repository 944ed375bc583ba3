/*
 * Contract for reporting each stage of a product update to the center: found, downloaded,
 * installed, failed, or needing an app shutdown or a reboot. Every call takes an optional
 * cancellation token and returns an RpcResult.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Core;
using Melranex.Communication.UpdateService.BrareVanCenter.Data.Json;

namespace Melranex.Communication.UpdateService.BrareVanCenter.Interfaces;

/// <summary>
/// The update service's client of the center: tells it what happens to the products' updates.
/// </summary>
public interface IBrareVanCenterIpcClient
{
    /// <summary>
    /// Token of the session these messages are sent under.
    /// </summary>
    Guid SessionToken { get; }
    /// <summary>
    /// Found and downloaded return the reply as a typed message; the other calls return only
    /// success or failure.
    /// </summary>
    Task<RpcResult<ProductUpdateFoundMessage>> UpdatesFound(ProductUpdateFoundMessage message, CancellationToken cancellationToken = default);
    Task<RpcResult<ProductUpdateDownloadedMessage>> UpdatesDownloaded(ProductUpdateDownloadedMessage message, CancellationToken cancellationToken = default);
    Task<RpcResult> NoUpdatesFound(ProductNoUpdateFoundMessage message, CancellationToken cancellationToken = default);
    Task<RpcResult> UpdatesInstalled(ProductUpdateInstallResultMessage message, CancellationToken cancellationToken = default);
    Task<RpcResult> AppShutdownRequired(ProductUpdateInstallResultMessage message, CancellationToken cancellationToken = default);
    Task<RpcResult> SystemRebootRequired(ProductUpdateInstallResultMessage message, CancellationToken cancellationToken = default);
    Task<RpcResult> UpdatesFailedToInstall(ProductUpdateInstallResultMessage message, CancellationToken cancellationToken = default);
}
