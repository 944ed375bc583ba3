/*
 * Builds the checkout URL by adding remote-config default query parameters and then stored
 * affiliate parameters to a base URL, so affiliate values win for keys that both sources supply.
 */
using LorbeRel.Core.Interfaces.Affiliates;
using LorbeRel.Core.Interfaces.Payments;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Infrastructure.Extensions;

namespace LorbeRel.Application.Services.Payments;

public class OrderPageResolver : IOrderPageResolver
{
    private readonly IAffiliatesRepository _affiliatesRepository;
    private readonly IRemoteConfigSettingsManager _settingsManager;

    public OrderPageResolver(IAffiliatesRepository affiliatesRepository, IRemoteConfigSettingsManager settingsManager)
    {
        _affiliatesRepository = affiliatesRepository;
        _settingsManager = settingsManager;
    }

    public async Task<Uri> GetUpdatedOrderPageUrl(string initialOrderPageUrl)
    {
        Uri orderPageUri = new Uri(initialOrderPageUrl);
        Dictionary<string, string> affiliateParameters = _affiliatesRepository.GetValues();
        var defaultParameters = await _settingsManager.GetDefaultCheckoutUrlParams();

        // A default whose key the affiliates also supply is skipped, so each key is added once.
        // For example, defaults {src=app, lang=en} with affiliates {src=partner} add lang=en here
        // and src=partner in the next loop.
        foreach (var urlParam in defaultParameters.Where(item => !affiliateParameters.ContainsKey(item.Key)))
        {
            orderPageUri = orderPageUri.AddNonEmptyParameter(urlParam.Key, urlParam.Value);
        }

        foreach (KeyValuePair<string, string> item in affiliateParameters)
        {
            orderPageUri = orderPageUri.AddNonEmptyParameter(item.Key, item.Value);
        }

        return orderPageUri;
    }
}
