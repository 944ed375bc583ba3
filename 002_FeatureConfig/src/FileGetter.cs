/*
 * Downloads a file's text through the resiliency handler and turns any failure into a
 * FeatureConfigException, so callers deal with one exception type while the original stays
 * available as the inner exception.
 */
using FeatureConfig.Exceptions;
using FeatureConfig.Interfaces;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace FeatureConfig
{
    public class FileGetter : IFileGetter
    {
        private readonly IResiliencyHandler _resiliencyHandler;

        public FileGetter(IResiliencyHandler resiliencyHandler)
        {
            _resiliencyHandler = resiliencyHandler;
        }

        public async Task<string> GetFileAsync(string fileUrl, CancellationToken ct)
        {
            try
            {
                return await _resiliencyHandler.GetAsync(fileUrl, ct);
            }
            catch (Exception ex)
            {
                // Catching Exception also wraps cancellation, so an OperationCanceledException
                // reaches callers only as the inner exception.
                throw new FeatureConfigException("Failed to get content by URL", ex);
            }
        }
    }
}
