using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.IP;
using LorbeRel.Infrastructure.Api;

namespace LorbeRel.Infrastructure.IP;

/// <summary>
/// Asks the account API which external IP the app is seen from, and with which provider. No IP is
/// passed, so the API answers for the address the request came from. A missing answer gives null.
/// </summary>
public class ApiExternalIpProvider : IIpProvider, LorbeRel.Core.Interfaces.IP.IIpProvider
{
    private readonly IBareLorbeRelApiClient _apiClient;

    public ApiExternalIpProvider(IBareLorbeRelApiClient apiClient)
    {
        _apiClient = apiClient;
    }

    public async Task<IpInfo> GetIspInformation(CancellationToken token)
    {
        var info = await _apiClient.GetIpInsight(null, token).ConfigureAwait(false);
        if (info == null)
        {
            return null!;
        }

        return new IpInfo(info.Ip, info.Country, info.CountryCode, info.City, info.IspName, info.Protected,
            info.Longitude, info.Latitude, info.IspAsn, info.Region);
    }

    public async Task<IpInsightsInformation> GetIpInsightsInformation(CancellationToken token)
    {
        var info = await _apiClient.GetIpInsight(null, token).ConfigureAwait(false);
        if (info == null)
        {
            return null!;
        }

        return new IpInsightsInformation(info.Ip, info.IspName, info.IspAsn);
    }
}
