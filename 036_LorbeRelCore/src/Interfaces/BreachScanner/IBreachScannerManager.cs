/*
 * Contract for the breach scanner feature. It toggles and reads the subscription, reads breaches,
 * opens related pages, reports analytics, and exposes an active breach count.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.BreachScanner;


namespace LorbeRel.Core.Interfaces.BreachScanner;

public interface IBreachScannerManager
{
    Task<BreachScannerSubscriptions> ChangeSubscriptionState(bool isEnabled);

    Task<BreachScannerBreaches[]> GetBreaches();

    Task<BreachScannerSubscriptions> GetSubscription();
    
    Task ActivateAccount();

    Task OpenDarkWebMonitorMoreInfo();

    /// <summary>
    /// Returns a nullable bool, so an unknown state can be told apart from on or off; it accepts a
    /// cancellation token.
    /// </summary>
    Task<bool?> IsEnabled(CancellationToken token = default);

    /// <summary>
    /// Whether the user's subscription includes breach monitoring.
    /// </summary>
    Task<bool> IsAvailable();

    void ShowUnsubscribedUserModal();

    Task UpdateAnalyticsContext(bool enabled);

    Task SendSwitchClickAnalytics(bool enabled, bool isRalreRaInstalled);

    int ActiveBreachesCount { get; }
}
