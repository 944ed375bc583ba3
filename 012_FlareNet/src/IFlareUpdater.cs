using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Melranex.Common.Validation.FileSigning;

namespace Flare.Net
{
    /// <summary>
    /// Default <see cref="FlareUpdater"/> Interface.
    /// </summary>
    public interface IFlareUpdater
    {
        /// <summary>
        /// Checks if any update is available.
        /// </summary>
        /// <param name="userVersion">The user's current application version.</param>
        /// <returns>Returns an <see cref="UpdateInfo"/>.</returns>
        Task<UpdateInfo> CheckForUpdateAsync(Version userVersion);

        /// <summary>
        /// Checks if any update is available.
        /// </summary>
        /// <param name="userVersion">The user's current application version.</param>
        /// <param name="updateChannel">Can be used to specify what update channel that should be used.</param>
        /// <returns>Returns an <see cref="UpdateInfo"/>.</returns>
        Task<UpdateInfo> CheckForUpdateAsync(Version userVersion, string updateChannel);

        /// <summary>
        /// Downloads the specified update.
        /// </summary>
        /// <param name="certificateInfo">Certificate info to validate update file.</param>
        /// <param name="userVersion">The user's current application version.</param>
        /// <returns>Returns an <see cref="UpdateInfo"/>.</returns>
        Task<UpdateInfo> DownloadUpdateAsync(CertificateInfo certificateInfo, Version userVersion);

        /// <summary>
        /// Downloads the specified update.
        /// </summary>
        /// <param name="certificateInfo">Certificate info to validate update file.</param>
        /// <param name="userVersion">The user's current application version.</param>
        /// <param name="updateChannel">Can be used to specify what update channel that should be used.</param>
        /// <returns>Returns an <see cref="UpdateInfo"/>.</returns>
        Task<UpdateInfo> DownloadUpdateAsync(CertificateInfo certificateInfo, Version userVersion, string updateChannel);

        /// <summary>
        /// Used to start an Update-process, where the UI will be shut down if the update succeeds.
        /// </summary>
        /// <param name="certificateInfo">Certificate info to validate update file.</param>
        /// <returns>Returns true if it succeeded, otherwise returns false.</returns>
        Task<bool> UpdateAsync(CertificateInfo certificateInfo);

        /// <summary>
        /// Used to start an Update-process, where the UI will be shut down if the update succeeds.
        /// </summary>
        /// <param name="certificateInfo">Certificate info to validate update file.</param>
        /// <param name="updateChannel">Can be used to specify what update channel that should be used.</param>
        /// <returns></returns>
        Task<bool> UpdateAsync(CertificateInfo certificateInfo, string updateChannel);

        /// <summary>
        /// Used to start an Update-process, where the UI will be shut down if the update succeeds.
        /// </summary>
        /// <param name="certificateInfo">Certificate info to validate update file.</param>
        /// <param name="shutdownCallback">Function invoked when shutdown should occur.</param>
        /// <returns>Returns true if it succeeded, otherwise returns false.</returns>
        Task<bool> UpdateAsync(CertificateInfo certificateInfo, Action shutdownCallback);

        /// <summary>
        /// Used to start an Update-process, where the UI will be shut down if the update succeeds.
        /// </summary>
        /// <param name="certificateInfo">Certificate info to validate update file.</param>
        /// <param name="updateChannel">Can be used to specify what update channel that should be used.</param>
        /// <param name="shutdownCallback">Function invoked when shutdown should occur.</param>
        /// <returns></returns>
        Task<bool> UpdateAsync(CertificateInfo certificateInfo, string updateChannel, Action shutdownCallback);

        /// <summary>
        /// Retrieves all <see cref="ReleaseInfo"/> on the default update channel.
        /// </summary>
        /// <returns>Returns a list off <see cref="ReleaseInfo"/></returns>
        Task<IList<ReleaseInfo>> GetReleasesAsync();

        /// <summary>
        /// Retrieves all <see cref="ReleaseInfo"/> on the specified update channel.
        /// </summary>
        /// <param name="updateChannel">Can be used to specify what update channel that should be used.</param>
        /// <returns>Returns a list off <see cref="ReleaseInfo"/></returns>
        Task<IList<ReleaseInfo>> GetReleasesAsync(string updateChannel);
    }
}
