using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Upsell;
using LorbeRel.Core.Models.UpSell;
using LorbeRel.Infrastructure.Authentication;

namespace LorbeRel.Infrastructure.UpSell;

/// <summary>
/// Sends the signed-in user's referral invite to an e-mail address through the account API.
/// </summary>
public class UpsellInviteApiClient : IUpsellInviteApiClient
{
    private readonly IAuthenticatedLorbeRelApiClient _apiClient;

    public UpsellInviteApiClient(IAuthenticatedLorbeRelApiClient apiClient)
    {
        _apiClient = apiClient;
    }

    public Task<UpSellInviteEmailSendResult> SendUpSellEmailInvite(string email, CancellationToken token = default) =>
        _apiClient.SendUpSellEmailInvite(email, token);
}
