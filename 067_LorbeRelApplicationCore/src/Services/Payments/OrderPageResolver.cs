/*
 * Builds the order page URL by appending remote-config checkout defaults and then affiliate
 * parameters to the given URL. Affiliate values win over defaults that have the same key.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Affiliates;
using LorbeRel.Core.Interfaces.Payments;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Application.Core.Services.Payments;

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
        // A relative or malformed string throws UriFormatException here, before any repository or
        // settings call is made.
        var orderPageUri = new Uri(initialOrderPageUrl);

        var affiliateParameters = _affiliatesRepository.GetValues();
        
        var otherParameters = await _settingsManager.GetDefaultCheckoutUrlParams();
        
        // Defaults whose key is also an affiliate key are skipped. For example, defaults {a:1,
        // b:2} with affiliates {b:9} give a=1, then b=9, and b appears once.
        foreach (var item in otherParameters.Where(item => !affiliateParameters.ContainsKey(item.Key)))
        {
            orderPageUri = orderPageUri.AddNonEmptyParameter(item.Key, item.Value);
        }
        
        foreach (var param in affiliateParameters)
        {
            orderPageUri = orderPageUri.AddNonEmptyParameter(param.Key, param.Value);
        }

        return orderPageUri;
    }
}
