/*
 * Fetches the update feed over HTTP as a string and hands it to the XML parser, which returns the
 * channels as a list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using PelmeVik.Flare.Net.Internals.Feed.Models;
#nullable enable
namespace PelmeVik.Flare.Net.Internals.Feed
{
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
			string content = await _httpClient.GetStringAsync(_feedUrl);
			// ToList forces the lazy parse here, so malformed XML or feed errors surface from this
			// call.
			return _feedParser.Parse(content).ToList();
		}
	}
}
