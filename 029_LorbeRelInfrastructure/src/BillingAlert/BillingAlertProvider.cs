using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.BillingAlert;
using LorbeRel.Core.Models.BillingAlert;
using LorbeRel.Infrastructure.Authentication;

namespace LorbeRel.Infrastructure.BillingAlert;

/// <summary>
/// The signed-in user's billing alert from the account API's user alerts: the first alert of the
/// "billing" group, with its identifier and the "action_path", "project" and "url" values of its
/// metadata (group and metadata names inferred). No such alert, or a failed request, answers the
/// inactive alert, which shows nothing.
/// </summary>
public class BillingAlertProvider : IBillingAlertProvider
{
    private readonly IAuthenticatedLorbeRelApiClient _apiClient;

    public BillingAlertProvider(IAuthenticatedLorbeRelApiClient apiClient)
    {
        _apiClient = apiClient;
    }

    public async Task<UserBillingAlert> GetBillingAlert(CancellationToken token)
    {
        var alerts = await _apiClient.GetUserAlerts(token).ConfigureAwait(false);
        var alert = alerts.Success ? alerts.Value?.FirstOrDefault(a => a.Group == "billing") : null;
        if (alert == null)
        {
            return UserBillingAlert.Inactive();
        }

        string Value(string name) => alert.Metadata?.FirstOrDefault(m => m.Name == name)?.Value;
        return new UserBillingAlert(alert.Identifier, Value("action_path"), Value("project"), Value("url"));
    }
}
