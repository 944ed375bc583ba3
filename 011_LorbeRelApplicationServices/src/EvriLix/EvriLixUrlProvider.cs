/*
 * Builds the cloud-storage address from a fixed default and the product status. The default is
 * first wrapped by the trust-pass provider, but that wrapped form is kept only for paid plans;
 * unpaid plans get the bare default. Paid plans then get at most one remote-config suffix, chosen
 * by password and usage state.
 */
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.UserProduct;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using LorbeRel.Core.Interfaces.Settings;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.TrustPass;

namespace LorbeRel.Application.Services.EvriLix;

public class EvriLixUrlProvider : IEvriLixUrlProvider
{
    private const string DefaultUrl = "https://cloud.storage-vault.example" +
                                      "?utm_source=lorberel" +
                                      "&utm_medium=windows_app" +
                                      "&utm_campaign=cloud_storage_tab";

    private readonly ITrustPassUrlProvider _trustPassUrlProvider;
    private readonly IRemoteConfigSettingsManager _remoteConfigSettingsManager;

    public EvriLixUrlProvider(
        ITrustPassUrlProvider trustPassUrlProvider,
        IRemoteConfigSettingsManager remoteConfigSettingsManager)
    {
        _trustPassUrlProvider = trustPassUrlProvider;
        _remoteConfigSettingsManager = remoteConfigSettingsManager;
    }

    public async Task<string> GetEvriLixUrl(EvriLixProductStatus evriLixProductStatus)
    {
        var isDataStored = evriLixProductStatus.IsUsedOnce;
        var isPasswordSet = evriLixProductStatus.IsMasterPasswordSet;
        var isPlanPaid = evriLixProductStatus.IsPaid;

        var url = (await _trustPassUrlProvider.GetUrlWithTrustPass(DefaultUrl)
                .ConfigureAwait(false))
            .ToString();

        if (!isPlanPaid)
        {
            return DefaultUrl;
        }

        if (!isPasswordSet)
        {
            url += await _remoteConfigSettingsManager.GetEvriLixNoPasswordsUtm();
            return url;
        }

        // With a password set, a used product gets the data-stored suffix and an unused one gets
        // nothing; for example, paid, password set and never used returns the trust-pass URL
        // unchanged.
        url += isDataStored ? await _remoteConfigSettingsManager.GetEvriLixDataStoredUtm() : string.Empty;
        return url;
    }
}
