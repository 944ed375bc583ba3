/*
 * Downloads the remote settings JSON from the location in ConstResources as a string dictionary
 * and wraps it unchanged; checks for a null or empty map are left to the caller.
 */
using LorbeRel.Infrastructure.Downloads;
using LorbeRel.Resources.Properties;
using System;
using System.Threading.Tasks;

namespace LorbeRel.Service.RemoteConfig;

public class RemoteConfigProvider(IFileDownloader fileDownload) : IRemoteConfigProvider
{
    private readonly IFileDownloader _fileDownload = fileDownload;
    private readonly string _remoteConfigLocation = ConstResources.RemoteSettingsLocation;

    public async Task<ConfigResponse> GetRemoteConfigAsync()
    {
        var jObjectResult = await _fileDownload.GetJsonObjectAsync<System.Collections.Generic.Dictionary<string, string>>(_remoteConfigLocation).ConfigureAwait(false);
        return new ConfigResponse { Configuration = jObjectResult };
    }
}
