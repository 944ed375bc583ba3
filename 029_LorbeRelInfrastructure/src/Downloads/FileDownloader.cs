using FeatureConfig.Abstractions.Contracts;
using Newtonsoft.Json;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.Downloads
{
    /// <summary>
    /// Downloads remote files over HTTP GET; a non-success status throws.
    /// </summary>
    public class FileDownloader : IFileDownloader
    {
        private readonly IHttpClientFactory _httpClientFactory;

        public FileDownloader(IHttpClientFactory httpClientFactory)
        {
            _httpClientFactory = httpClientFactory;
        }

        public async Task<string> GetFileContentAsync(string uri, CancellationToken token = default)
        {
            var result = await DownloadAsync(uri, token).ConfigureAwait(false);
            return result.Content;
        }

        public async Task<T> GetJsonObjectAsync<T>(string uri, CancellationToken token = default)
        {
            var content = await GetFileContentAsync(uri, token).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<T>(content);
        }

        public async Task<FileDownloadResult> DownloadAsync(string endpoint, CancellationToken token = default)
        {
            var client = _httpClientFactory.CreateClient();
            using var response = await client.GetAsync(endpoint, token).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            var content = await response.Content.ReadAsStringAsync(token).ConfigureAwait(false);
            return new FileDownloadResult(content, response.Content.Headers.LastModified);
        }
    }
}
