/*
 * Contract for breach scanner data: list subscriptions, create the primary one, toggle one by ID,
 * fetch breaches, and acknowledge one by source ID with a success flag.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.BreachScanner;

namespace LorbeRel.Core.Interfaces.BreachScanner;

public interface IBreachScannerInfoProvider
{
    Task<BreachScannerSubscriptions[]> GetBreachScannerSubscription();

    Task<BreachScannerSubscriptions> CreatePrimaryBreachScannerSubscription(bool enabled);

    Task<BreachScannerSubscriptions> UpdateBreachScannerSubscription(string iD, bool enabled);

    Task<BreachScannerBreaches[]> GetBreachScannerBreaches();

    Task<bool> TryAcknowledgeBreach(string sourceID);
}
