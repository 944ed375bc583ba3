/*
 * Fetches feature configuration text by handing each URL and cancellation token to the injected
 * file downloader, so any retry or resiliency behaviour comes from that downloader.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Infrastructure.Downloads;
using FeatureConfig.Interfaces;

namespace LorbeRel.FeatureConfig
{
    public class FeatureConfigResiliencyHandler : IResiliencyHandler
    {
        private readonly IFileDownloader _resilientFileDownloader;
        public FeatureConfigResiliencyHandler(IFileDownloader resilientFileDownloader)
        {
            _resilientFileDownloader = resilientFileDownloader;
        }
        public Task<string> GetAsync(string url, CancellationToken cancellationToken)
        {
            // The downloader's task is returned without awaiting, so its result, faults and
            // cancellation reach the caller unchanged.
            return _resilientFileDownloader.GetFileContentAsync(url, cancellationToken);
        }
    }
}
