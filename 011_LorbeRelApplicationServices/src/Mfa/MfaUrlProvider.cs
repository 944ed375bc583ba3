using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Application.Services.Mfa;

/// <summary>
/// The account's MFA page, as the remote config names it (one page for every link type); null
/// when the config holds no address.
/// </summary>
public sealed class MfaUrlProvider : IMfaUrlProvider
{
    private readonly IRemoteConfigSettingsManager _remoteConfig;

    public MfaUrlProvider(IRemoteConfigSettingsManager remoteConfig)
    {
        _remoteConfig = remoteConfig;
    }

    public async Task<Uri> GetMfaUrl(MFADeepLinkType type)
    {
        var url = await _remoteConfig.MFAUrl();
        return string.IsNullOrEmpty(url) ? null : new Uri(url);
    }
}
