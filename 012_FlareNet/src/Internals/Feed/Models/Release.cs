/*
 * Holds one feed release. Version and update are mandatory constructor arguments checked by Guard;
 * title, description and minimum OS version are set afterwards.
 */
using System;
using Flare.Net.Utility;

namespace Flare.Net.Internals.Feed.Models
{
    internal sealed class Release
    {
        public Release(Version version, Update update)
        {
            Guard.NotNull(version, nameof(version));
            Guard.NotNull(update, nameof(update));
            Version = version;
            Update = update;
        }

        public Version Version { get; }

        public string Title { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Stays 0.0 unless the feed sets minOSVersion.
        /// </summary>
        public Version MinimumOsVersion { get; set; } = new Version();

        public Update Update { get; }
    }
}
