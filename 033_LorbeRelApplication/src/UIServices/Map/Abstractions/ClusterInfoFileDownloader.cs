/*
 * Downloads a cluster file as a string with an unauthorized GET sent to a fixed downloads
 * subdomain and converts the HTTP result into a ClusterFileDownloadResult. GetFileContentAsync
 * builds the command, executes it with the caller's token and passes the result to BuildResult. On
 * success BuildResult returns the data. On failure it returns the error type and a message naming
 * the URI and an error code.
 */
using System.Net.Http;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

namespace LorbeRel.Application.UIServices.Map.Abstractions;

public class ClusterInfoFileDownloader : IClusterInfoFileDownloader
{
    private const string DownloadsSubdomain = "downloads77-windows";

    private readonly IHttpRequestProcessor _httpRequestProcessor;

    public ClusterInfoFileDownloader(IHttpRequestProcessor httpRequestProcessor)
    {
        _httpRequestProcessor = httpRequestProcessor;
    }

    public async Task<ClusterFileDownloadResult> GetFileContentAsync(string uri, CancellationToken token = default)
    {
        var command = CreateCommand(uri);
        var result = await _httpRequestProcessor.Execute<string>(command, token).ConfigureAwait(false);
        return BuildResult(uri, result);
    }

    private static HttpRequestCommand
        CreateCommand(string uri) =>
        HttpRequestCommandFactory.CreateUnauthorized(uri, HttpMethod.Get)
            .WithSubdomain(DownloadsSubdomain)
            .WithErrorReporting(settings =>
            {
                // Cancelled requests are excluded from error reporting, so cancelling through the
                // token is not reported as an error.
                settings.Ignore(match => { match.ErrorType(ErrorType.Cancelled); });
            });

    private ClusterFileDownloadResult BuildResult(
        string uri,
        HttpRequestResult<string> httpRequestResult)
    {
        if (httpRequestResult.IsSuccess)
        {
            // Success carries the data, ErrorType.None and no message.
            return new ClusterFileDownloadResult(true, ErrorType.None, httpRequestResult.Data, null);
        }

        // The status code is preferred when one exists. When it is null, for example if no
        // response arrived, the ErrorType name is used instead.
        string errCode = httpRequestResult.StatusCode?.ToString() ?? httpRequestResult.ErrorType.ToString();
        return new ClusterFileDownloadResult(
            false,
            httpRequestResult.ErrorType,
            null,
            $"Error downloading from {uri}, err: {errCode}");
    }
}
