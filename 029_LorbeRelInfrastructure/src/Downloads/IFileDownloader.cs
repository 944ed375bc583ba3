/*
 * Declares async downloads by URI that return raw text, a JSON object deserialized to T, or a
 * FileDownloadResult; each takes an optional cancellation token that defaults to none.
 */
using FeatureConfig.Abstractions.Contracts;
using System.Threading.Tasks;
using System.Threading;

namespace LorbeRel.Infrastructure.Downloads
{
    public interface IFileDownloader
    {
        Task<string> GetFileContentAsync(string uri, CancellationToken token = default);

        Task<T> GetJsonObjectAsync<T>(string uri, CancellationToken token = default);

        Task<FileDownloadResult> DownloadAsync(string endpoint, CancellationToken token = default);
    }
}
