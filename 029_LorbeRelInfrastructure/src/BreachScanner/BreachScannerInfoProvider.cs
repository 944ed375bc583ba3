using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.BreachScanner;
using LorbeRel.Core.Models.BreachScanner;
using LorbeRel.Infrastructure.Authentication;

namespace LorbeRel.Infrastructure.BreachScanner;

/// <summary>
/// The breach scanner's subscriptions and breaches from the account API, for the signed-in user.
/// A call that fails (or finds no signed-in user) answers null, as the breach scanner manager
/// expects; the acknowledgement answers false.
/// </summary>
public class BreachScannerInfoProvider : IBreachScannerInfoProvider
{
    private readonly IAuthenticatedLorbeRelApiClient _apiClient;

    public BreachScannerInfoProvider(IAuthenticatedLorbeRelApiClient apiClient)
    {
        _apiClient = apiClient;
    }

    public async Task<BreachScannerSubscriptions[]> GetBreachScannerSubscription()
    {
        var result = await _apiClient.GetBreachScannerSubscription().ConfigureAwait(false);
        return result.Success ? result.Value : null;
    }

    public async Task<BreachScannerSubscriptions> CreatePrimaryBreachScannerSubscription(bool enabled)
    {
        var result = await _apiClient.CreateBreachScannerSubscription(enabled).ConfigureAwait(false);
        return result.Success ? result.Value : null;
    }

    public async Task<BreachScannerSubscriptions> UpdateBreachScannerSubscription(string iD, bool enabled)
    {
        var result = await _apiClient.UpdateBreachScannerSubscription(iD, enabled).ConfigureAwait(false);
        return result.Success ? result.Value : null;
    }

    public async Task<BreachScannerBreaches[]> GetBreachScannerBreaches()
    {
        var result = await _apiClient.GetBreachScannerBreaches().ConfigureAwait(false);
        return result.Success ? result.Value : null;
    }

    public async Task<bool> TryAcknowledgeBreach(string sourceID)
    {
        var result = await _apiClient.AcknowledgeBreach(sourceID).ConfigureAwait(false);
        return result.Success;
    }
}
