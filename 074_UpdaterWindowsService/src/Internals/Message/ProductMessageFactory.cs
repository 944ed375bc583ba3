/*
 * Converts the updater's product-facing messages into their BrareVanCenter counterparts by copying
 * the shared update fields and adding the product name and the BrareVanCenter client's
 * SessionToken. BrareVanCenterWrapperIpcClient calls it once per notification, and each call
 * returns a new object without touching the input. A null message or client throws
 * NullReferenceException when its members are read.
 */
using Melranex.Communication.UpdateService.Data.Json;
using Melranex.Communication.UpdateService.BrareVanCenter.Data.Json;
using Melranex.Communication.UpdateService.BrareVanCenter.Interfaces;

namespace UpdaterWindowsService.Internals.Message
{
    internal static class ProductMessageFactory
    {
        /// <summary>
        /// Copies DownloadAction here, while the downloaded variant copies InstallAction instead.
        /// </summary>
        public static ProductUpdateFoundMessage CreateProductUpdateFoundMessage(
            UpdateFoundMessage message,
            string productName, IBrareVanCenterIpcClient client)
        {
            return new ProductUpdateFoundMessage()
            {
                Product = productName,
                Description = message.Description,
                Path = message.Path,
                Title = message.Title,
                Version = message.Version,
                DownloadAction = message.DownloadAction,
                SessionToken = client.SessionToken,
            };
        }

        public static ProductUpdateDownloadedMessage CreateProductUpdateDownloadedMessage(
            UpdateDownloadedMessage message, string productName, IBrareVanCenterIpcClient client)
        {
            return new ProductUpdateDownloadedMessage
            {
                Product = productName,
                Description = message.Description,
                Path = message.Path,
                Title = message.Title,
                Version = message.Version,
                InstallAction = message.InstallAction,
                SessionToken = client.SessionToken,
            };
        }

        /// <summary>
        /// Needs no source message, because the session token and product name are all the receiver
        /// gets for this event.
        /// </summary>
        public static ProductNoUpdateFoundMessage CreateNoUpdateFoundMessage(string productName,
            IBrareVanCenterIpcClient client)
        {
            return new ProductNoUpdateFoundMessage()
            {
                SessionToken = client.SessionToken,
                Product = productName,
            };
        }

        /// <summary>
        /// Serves four notifications (installed, shutdown required, reboot required and failed), so
        /// ExitCode and InstallSuccess carry the actual outcome.
        /// </summary>
        public static ProductUpdateInstallResultMessage CreateInstallResultMessage(UpdateInstallResultMessage message,
            string productName, IBrareVanCenterIpcClient client)
        {
            return new ProductUpdateInstallResultMessage()
            {
                Product = productName,
                Description = message.Description,
                Path = message.Path,
                Title = message.Title,
                Version = message.Version,
                ExitCode = message.ExitCode,
                InstallSuccess = message.InstallSuccess,
                SessionToken = client.SessionToken,
            };
        }
    }
}
