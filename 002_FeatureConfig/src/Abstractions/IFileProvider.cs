/*
 * Declares cancellable, asynchronous retrieval of a file by name that yields a download result.
 */
using System.Threading;
using System.Threading.Tasks;
using FeatureConfig.Abstractions.Contracts;

namespace FeatureConfig.Abstractions
{
    public interface IFileProvider
    {
        Task<FileDownloadResult> GetAsync(string fileName, CancellationToken ct);
    }
}
