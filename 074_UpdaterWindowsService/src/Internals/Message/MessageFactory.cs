/*
 * Builds the messages sent to the product over IPC from update or release data. Each update
 * message copies the description, path, title and version text from an UpdateInfo. It also takes
 * the token of the current product session, falling back to Guid.Empty when none exists. The
 * methods differ in the action or install result they set.
 */
using Flare.Net;
using System;
using Melranex.Communication.UpdateService.Data.Json;
using UpdaterWindowsService.Interfaces;
using Melranex.Communication.UpdateService.Data.Enums;

namespace UpdaterWindowsService.Internals.Message
{
    internal static class MessageFactory
    {
        /// <summary>
        /// Tells the receiver that an update is available and that the download waits for
        /// confirmation. updateInfo and its Version must not be null, since both are dereferenced
        /// directly.
        /// </summary>
        public static UpdateFoundMessage GetUpdateFoundMessage(UpdateInfo updateInfo, ISessionManager sessionManager)
        {
            return new UpdateFoundMessage()
            {
                Description = updateInfo.Description,
                Path = updateInfo.FilePath,
                SessionToken = sessionManager.ProductSession?.Token ?? Guid.Empty,
                Title = updateInfo.Title,
                Version = updateInfo.Version.ToString(),
                DownloadAction = DownloadAction.AskConfirmation
            };
        }

        /// <summary>
        /// Same fields as the found message, but it marks the update as downloaded and leaves the
        /// install waiting for the user.
        /// </summary>
        public static UpdateDownloadedMessage GetUpdateReadyMessage(UpdateInfo updateInfo, ISessionManager sessionManager)
        {
            return new UpdateDownloadedMessage()
            {
                Description = updateInfo.Description,
                Path = updateInfo.FilePath,
                SessionToken = sessionManager.ProductSession?.Token ?? Guid.Empty,
                Title = updateInfo.Title,
                Version = updateInfo.Version.ToString(),
                InstallAction = InstallAction.WaitUser
            };
        }

        /// <summary>
        /// Null-conditional access lets a null updateInfo produce a message with null descriptive
        /// fields, while success and exitCode are still carried.
        /// </summary>
        public static UpdateInstallResultMessage GetUpdateInstalledMessage(
            UpdateInfo updateInfo,
            bool success,
            int exitCode,
            ISessionManager sessionManager)
        {
            return new UpdateInstallResultMessage()
            {
                Description = updateInfo?.Description,
                Path = updateInfo?.FilePath,
                SessionToken = sessionManager.ProductSession?.Token ?? Guid.Empty,
                Title = updateInfo?.Title,
                Version = updateInfo?.Version.ToString(),
                InstallSuccess = success,
                ExitCode = exitCode
            };
        }

        /// <summary>
        /// Like the installed message, but InstallSuccess is always false, so only the exit code
        /// tells the receiver why the install stopped.
        /// </summary>
        public static UpdateInstallResultMessage GetUpdateCannotContinueUntilReboot(
            UpdateInfo? updateInfo,
            int exitCode,
            ISessionManager sessionManager)
        {
            return new UpdateInstallResultMessage()
            {
                Description = updateInfo?.Description,
                Path = updateInfo?.FilePath,
                SessionToken = sessionManager.ProductSession?.Token ?? Guid.Empty,
                Title = updateInfo?.Title,
                Version = updateInfo?.Version.ToString(),
                InstallSuccess = false,
                ExitCode = exitCode
            };
        }

        /// <summary>
        /// Copies only the title, description and version. Version is assigned as it is, without
        /// the string conversion the update messages use.
        /// </summary>
        public static GetLatestReleaseResponse GetLatestReleaseResponseMessage(ReleaseInfo releaseInfo)
        {
            return new GetLatestReleaseResponse
            {
                Title = releaseInfo.Title,
                Description = releaseInfo.Description,
                Version = releaseInfo.Version
            };
        }
    }
}
