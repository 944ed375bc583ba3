using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Referrals;
using LorbeRel.Core.Models.Authentication.Contracts;
using LorbeRel.Core.Models.Functional;
using LorbeRel.Infrastructure.Authentication;

namespace LorbeRel.Infrastructure.Referrals;

/// <summary>
/// Fetches the signed-in user's refer-a-friend link from the API with the user's token.
/// </summary>
public class ReferralInfoProvider : IReferralInfoProvider
{
    private readonly IAuthenticatedLorbeRelApiClient _apiClient;

    public ReferralInfoProvider(IAuthenticatedLorbeRelApiClient apiClient)
    {
        _apiClient = apiClient;
    }

    public Task<Result<ReferAFriendUrl>> GetReferAFriendUrl() => _apiClient.GetReferAFriendLink();
}
