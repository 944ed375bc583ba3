/*
 * Fetches the user's billing alert asynchronously, and the cancellation token must be passed
 * because it has no default.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.BillingAlert;

namespace LorbeRel.Core.Interfaces.BillingAlert
{
    public interface IBillingAlertProvider
    {
        Task<UserBillingAlert> GetBillingAlert(CancellationToken token);
    }
}
