/*
 * Fetches a named config document and its SHA-1 file through the resiliency handler. The name
 * becomes a file name with .json or .sha1 appended, and Flurl's Url.Combine joins it to the base
 * path, so the two calls differ only in extension. Subclasses fix the base path. With
 * ResiliencyHandler as the handler, only the path part of that base counts, because host, port and
 * scheme are replaced per request.
 */
using FeatureConfig.Interfaces;
using Flurl;
using NLog;
using System.Threading;
using System.Threading.Tasks;

namespace FeatureConfig.JsonProviders
{
    public class BaseCdnJsonProvider : IJsonProvider
    {
        private readonly IResiliencyHandler _resiliencyHandler;
        /// <summary>
        /// May be null; every log call uses the null-conditional operator.
        /// </summary>
        private readonly ILogger _logger;
        private readonly string _basePath;

        internal BaseCdnJsonProvider(IResiliencyHandler resiliencyHandler, ILogger logger, string basePath)
        {
            _resiliencyHandler = resiliencyHandler;
            _logger = logger;
            _basePath = basePath;
        }

        public async Task<string> GetJson(string jsonName, CancellationToken ct)
        {
            _logger?.Info($"Fetching [{jsonName}] json from remote");
            return await _resiliencyHandler.GetAsync(Url.Combine(_basePath, $"{jsonName}.json"), ct);
        }

        public async Task<string> GetHash(string jsonName, CancellationToken ct)
        {
            _logger?.Info($"Fetching [{jsonName}] hash from remote");
            return await _resiliencyHandler.GetAsync(Url.Combine(_basePath, $"{jsonName}.sha1"), ct);
        }
    }
}
