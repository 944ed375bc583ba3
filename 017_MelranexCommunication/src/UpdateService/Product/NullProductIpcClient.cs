using System.Threading;
using System.Threading.Tasks;

using Melranex.Communication.Ipc.Core;
using Melranex.Communication.UpdateService.Data.Json;
using Melranex.Communication.UpdateService.Interfaces;

namespace Melranex.Communication.UpdateService.Product
{
    /// <summary>
    /// Stands in for IProductIpcClient: it accepts every notice, ignores the message and
    /// cancellation token, and never contacts the product.
    /// </summary>
    public class NullProductIpcClient : IProductIpcClient
    {
        /// <summary>
        /// Every member returns a null Task rather than a completed one, so callers must check for
        /// null before awaiting or reading a result, or awaiting will throw NullReferenceException.
        /// </summary>
        public Task<RpcResult<UpdateFoundMessage>> UpdatesFound(UpdateFoundMessage message, CancellationToken cancellationToken = default) =>
            null;

        public Task<RpcResult<UpdateDownloadedMessage>> UpdatesDownloaded(UpdateDownloadedMessage message, CancellationToken cancellationToken = default) =>
            null;

        public Task<RpcResult> NoUpdatesFound(CancellationToken cancellationToken = default) =>
            null;

        public Task<RpcResult> UpdatesInstalled(UpdateInstallResultMessage message, CancellationToken cancellationToken = default) =>
            null;

        public Task<RpcResult> AppShutdownRequired(UpdateInstallResultMessage message, CancellationToken cancellationToken = default) =>
            null;

        public Task<RpcResult> SystemRebootRequired(UpdateInstallResultMessage message, CancellationToken cancellationToken = default) =>
            null;

        public Task<RpcResult> UpdatesFailedToInstall(UpdateInstallResultMessage message, CancellationToken cancellationToken = default) =>
            null;
    }
}
