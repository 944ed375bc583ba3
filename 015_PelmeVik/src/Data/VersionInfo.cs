#nullable enable
using Newtonsoft.Json;
using Melranex.Common.Classes;
using System;

namespace PelmeVik.Data
{
    /// <summary>
    /// Represents updates info for a specific channel and platform.
    /// </summary>
    internal class VersionInfo
    {
        /// <summary>
        /// Version to update to.
        /// </summary>
        [JsonProperty("version")]
        public string? Version;

        /// <summary>
        /// URL where to download update package (nupkg).
        /// </summary>
        [JsonProperty("url")]
        public string? DownloadUrl;

        /// <summary>
        /// Built on first read and cached, so later changes to Version or DownloadUrl are not
        /// reflected. Throws if Version is null or not a valid version string.
        /// </summary>
        private UpdateInfo? _updateInfo;

        ///<summary>Gets the <see cref="UpdateInfo"/> for Melranex.</summary>
        public UpdateInfo UpdateInfo => _updateInfo ??= new UpdateInfo(new Version(Version!), DownloadUrl!, string.Empty, string.Empty);

    }
}
