/*
 * Turns remote-config values and computed cloud-storage addresses into browser launches. The
 * learn-more address comes straight from remote config and is skipped when blank. The cloud and
 * add-files addresses start from the URL provider, which already varies by paid, password and
 * usage state. A tracking suffix from remote config is then appended by plain string concatenation
 * before the browser opens them.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.UserProduct;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Shared;
using LorbeRel.Core.Interfaces.Application;

namespace LorbeRel.Application.Services.EvriLix;

internal class EvriLixEndpointService : IEvriLixEndpointService
{
    private readonly IEvriLixUrlProvider _evriLixUrlProvider;
    private readonly IRemoteConfigSettingsManager _remoteConfig;
    private readonly IBrowser _browser;

    public EvriLixEndpointService(
        IEvriLixUrlProvider evriLixUrlProvider,
        IRemoteConfigSettingsManager remoteConfig,
        IBrowser browser)
    {
        _evriLixUrlProvider = evriLixUrlProvider;
        _remoteConfig = remoteConfig;
        _browser = browser;
    }

    public async Task OpenLearnMore()
    {
        var learnMoreUrl = await _remoteConfig.GetEvriLixLearnMoreUrl();
        if (learnMoreUrl.IsNullOrWhiteSpace())
        {
            return;
        }

        await _browser.Open(learnMoreUrl);
    }

    public async Task<bool> IsLearnMoreEndpointDeclared()
    {
        var learnMoreUrl = await _remoteConfig.GetEvriLixLearnMoreUrl();
        return !learnMoreUrl.IsNullOrWhiteSpace();
    }

    public async Task OpenCloud(EvriLixProductStatus evriLixProductStatus, bool shouldAddOpenCloudUtm = true)
    {
        var evriLixOpenCloudUrl = await _evriLixUrlProvider.GetEvriLixUrl(evriLixProductStatus);
        // The open-cloud suffix is added only when the product has never been used and the caller
        // did not pass false; for a used product the URL is opened exactly as the provider built
        // it.
        var shouldAppendUtmToOpenCloudUrl = !evriLixProductStatus.IsUsedOnce;
        if (shouldAddOpenCloudUtm && shouldAppendUtmToOpenCloudUrl)
        {
            evriLixOpenCloudUrl = $"{evriLixOpenCloudUrl}{await _remoteConfig.GetEvriLixOpenCloudUtm()}";
        }

        await _browser.Open(evriLixOpenCloudUrl);
    }

    public async Task AddFiles(EvriLixProductStatus evriLixProductStatus)
    {
        var cloudUrl = await _evriLixUrlProvider.GetEvriLixUrl(evriLixProductStatus);
        // Unlike OpenCloud, the add-files suffix is appended whatever the usage state.
        cloudUrl = $"{cloudUrl}{await _remoteConfig.GetEvriLixAddFilesUtm()}";

        await _browser.Open(cloudUrl);
    }
}
