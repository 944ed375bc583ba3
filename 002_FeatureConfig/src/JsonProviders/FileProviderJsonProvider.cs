/*
 * Fetches a config's JSON and its SHA-1 hash as two separate files from the app's file provider.
 * Oddities are reported to the optional lifetime events reporter; when no reporter was given they
 * pass silently. GetJson returns the content even without a last-modified time, and GetHash
 * returns a valid hash in lower case.
 */
using FeatureConfig.Abstractions;
using FeatureConfig.Interfaces;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace FeatureConfig.JsonProviders
{
    /// <summary>
    /// Reads "&lt;name&gt;.json" and "&lt;name&gt;.sha1" through the app's file provider.
    /// </summary>
    internal class FileProviderJsonProvider : IJsonProvider
    {
        /// <summary>
        /// Exactly 40 hex digits in any case, with nothing before or after them.
        /// </summary>
        private static readonly Regex Sha1 = new Regex("^[0-9a-fA-F]{40}$");

        private readonly IFileProvider _fileProvider;
        private readonly IFeatureConfigLifetimeEventsReporter _lifetimeEventsReporter;

        public FileProviderJsonProvider(IFileProvider fileProvider, IFeatureConfigLifetimeEventsReporter lifetimeEventsReporter)
        {
            _fileProvider = fileProvider;
            _lifetimeEventsReporter = lifetimeEventsReporter;
        }

        public async Task<string> GetJson(string jsonName, CancellationToken ct)
        {
            var fileName = $"{jsonName}.json";
            var result = await _fileProvider.GetAsync(fileName, ct);
            // A missing timestamp is only reported, and the content is still returned.
            if (result.LastModified == null)
            {
                _lifetimeEventsReporter?.LastModifiedMissing(fileName);
            }

            return result.Content;
        }

        /// <summary>
        /// A .sha1 file that holds no SHA-1 gives null, so the caller downloads the JSON.
        /// </summary>
        public async Task<string> GetHash(string jsonName, CancellationToken ct)
        {
            var fileName = $"{jsonName}.sha1";
            var result = await _fileProvider.GetAsync(fileName, ct);
            // Whitespace around the hash, such as a trailing newline, is trimmed before matching.
            var hash = result.Content?.Trim();
            if (hash != null && Sha1.IsMatch(hash))
            {
                return hash.ToLowerInvariant();
            }

            // Reports the file name, the untrimmed content length (0 when the content is null) and
            // whether the file had a last-modified time.
            _lifetimeEventsReporter?.HashContentInvalid(fileName, result.Content?.Length ?? 0, result.LastModified != null);
            return null;
        }
    }
}
