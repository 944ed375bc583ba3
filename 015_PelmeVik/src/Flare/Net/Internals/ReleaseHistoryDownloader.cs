/*
 * Downloads the feed and turns the releases of one channel into public ReleaseInfo objects,
 * copying each release's version, title and description in feed order. The channel name is matched
 * without regard to case.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Flare.Net.Internals.Feed;
using Flare.Net.Internals.Feed.Models;
using Flare.Net.Internals.Utility;

namespace Flare.Net.Internals
{
    class ReleaseHistoryDownloader
    {
        private readonly FeedDownloader _feedDownloader;

        public ReleaseHistoryDownloader(FeedDownloader feedDownloader)
        {
            _feedDownloader = feedDownloader;
        }

        public async Task<IList<ReleaseInfo>> GetReleases(string updateChannel)
        {
            var channels = await _feedDownloader.DownloadAsync();
            var channel = FindChannel(channels, updateChannel);

            var result = new List<ReleaseInfo>();

            // An unknown channel gives an empty list, not null, so callers can iterate the result
            // directly.
            if (channel == null)
                return result;

            foreach (var release in channel.Releases)
            {
                result.Add(
                    new ReleaseInfo(release.Version)
                        {
                            Title = release.Title,
                            Description = release.Description
                        });
            }

            return result;
        }

        private Channel FindChannel(IList<Channel> channels, string userChannel)
        {
            // FirstOrDefault takes the first channel that matches, so of two names that differ
            // only by case the earlier one wins, and it gives null when none match.
            return channels.FirstOrDefault(c => c.Name.EqualsIgnoringCase(userChannel));
        }
    }
}
