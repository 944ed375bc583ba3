/*
 * Describes an update file with a required URL and reliability options, both checked by Guard,
 * plus the optional Arguments and SilentUpdateVersionMin set from the feed.
 */
using System;
using Flare.Net.Utility;

namespace Flare.Net.Internals.Feed.Models
{
    internal sealed class Update
    {
        public Update(Uri url, ReliabilityOptions reliabilityOptions)
        {
            Guard.NotNull(reliabilityOptions, nameof(reliabilityOptions));
            Guard.NotNull(url, nameof(url));

            Url = url;
            ReliabilityOptions = reliabilityOptions;
        }

        public Uri Url { get; }

        public ReliabilityOptions ReliabilityOptions { get; }

        public string Arguments { get; set; }

        /// <summary>
        /// Null when the feed gives no silent attribute.
        /// </summary>
        public Version SilentUpdateVersionMin { get; set; }
    }
}
