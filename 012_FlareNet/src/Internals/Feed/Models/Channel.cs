/*
 * Holds one parsed feed channel: its name, its texts, a minimum release version, and the release
 * and deprecated-version lists that the parser fills after construction.
 */
using System;
using System.Collections.Generic;
using Flare.Net.Utility;

namespace Flare.Net.Internals.Feed.Models
{
    internal sealed class Channel
    {
        public Channel(string name)
        {
            Guard.NotEmpty(name, nameof(name));
            Name = name;
        }

        public string Name { get; }

        public string Title { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Stays 0.0 when the feed gives no minReleaseVersion.
        /// </summary>
        public Version MinimumReleaseVersion { get; set; } = new Version();

        public IList<Release> Releases { get; } = new List<Release>();

        public IList<Version> DeprecatedReleases { get; } = new List<Version>();
    }
}
