/*
 * Sends an upsell invite email to an address and returns a result; the token defaults.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.UpSell;

namespace LorbeRel.Core.Interfaces.Upsell;

public interface IUpsellInviteApiClient
{
    public Task<UpSellInviteEmailSendResult> SendUpSellEmailInvite(string email, CancellationToken token = default);
}
