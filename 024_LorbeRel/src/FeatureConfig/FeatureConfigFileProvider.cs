/*
 * Turns a feature-config file name into a full URL under the fixed feature-config base path and
 * downloads it. It is registered as the IFileProvider that the feature-config factory uses to
 * fetch remote files.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using FeatureConfig.Abstractions;
using FeatureConfig.Abstractions.Contracts;
using LorbeRel.Core.Common;
using LorbeRel.Infrastructure.Downloads;
using LorbeRel.Shared;

namespace LorbeRel.FeatureConfig;

public class FeatureConfigFileProvider : IFileProvider
{
    private readonly IFileDownloader _fileDownloader;
    private readonly string _baseUrlPath;

    public FeatureConfigFileProvider(IFileDownloader fileDownloader)
    {
        _fileDownloader = fileDownloader;

        // The base path is read once at construction, so every request made through this instance
        // shares it.
        _baseUrlPath = Consts.FeatureConfigBasePath;
    }

    public Task<FileDownloadResult> GetAsync(string fileName, CancellationToken token)
    {
        // Null, empty or whitespace-only names throw ArgumentException before any URL is built.
        ArgumentException.ThrowIfNullOrWhiteSpace(fileName);
        // If CombineUrl returns null, the call throws instead of passing a null path to the
        // downloader.
        var fullFilePath = StringExtensions.CombineUrl(_baseUrlPath, fileName)
                           ?? throw new InvalidOperationException("Base URL path is not configured.");

        return _fileDownloader.DownloadAsync(fullFilePath, token);
    }
}
