/*
 * Fetches the XML update feed from one fixed URL with the supplied HttpClient and turns it into a
 * list of Channel models through FlareXmlFeedParser.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Flare.Net.Internals.Feed.Models;
using Flare.Net.Utility;

namespace Flare.Net.Internals.Feed
{
    using System;

    internal class FeedDownloader
    {
        private readonly FlareXmlFeedParser _feedParser;
        private readonly HttpClient _httpClient;
        private readonly string _feedUrl;

        public FeedDownloader(FlareXmlFeedParser feedParser, HttpClient httpClient, string feedUrl)
        {
            _feedParser = feedParser;
            _httpClient = httpClient;
            _feedUrl = feedUrl;
        }

        public async Task<IList<Channel>> DownloadAsync()
        {
            var xmlFeed = await _httpClient.ResilientGetStringAsync(_feedUrl);
            // ToList forces the lazy parse here, so a FlareException from a malformed feed comes
            // out of this call rather than later, while a caller enumerates.
            return _feedParser.Parse(xmlFeed).ToList();
        }
    }
}
