/*
 * Fetches a cluster file's content from a URI, reporting success or error in the result.
 */
namespace LorbeRel.Application.UIServices.Map.Abstractions;

public interface IClusterInfoFileDownloader
{
    Task<ClusterFileDownloadResult> GetFileContentAsync(string uri, CancellationToken token = default);
}
