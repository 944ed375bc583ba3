/*
 * Contract for fetching a file's text content by URL, with cancellation.
 */
using System.Threading;
using System.Threading.Tasks;

namespace FeatureConfig.Interfaces
{
    public interface IFileGetter
    {
        Task<string> GetFileAsync(string fileUrl, CancellationToken ct);
    }
}
