/*
 * Scores the breach scanner subscription. The feature is available only when both the feature
 * config and the scanner manager allow it. The enabled state is cached in _currentStatus, which is
 * filled by the first successful GetStatus query or by a BreachScannerStateChanged notification.
 * Once the cache is set, IsEnabled stops querying the manager. Subscription changes publish
 * FeatureScoreChanged without awaiting it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.BreachScanner;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Models.Notifications.BreachScanner;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.Services.SecurityScore;

public class DarkWebMonitorSecurityFeature : IDarkWebMonitorSecurityFeature, IEventHandler<BreachScannerStateChanged>
{
    private readonly IBreachScannerManager _breachScannerManager;
    private readonly IEventFacade _eventFacade;
    private readonly IFeatureConfigFacade _featureConfig;
    private readonly ICrashReporting _crashReporting;

    /// <summary>
    /// Null means no status is known yet and the manager must be asked; any non-null value is
    /// returned directly by IsEnabled.
    /// </summary>
    private bool? _currentStatus;

    public DarkWebMonitorSecurityFeature(IBreachScannerManager breachScannerManager, IEventFacade eventFacade, IFeatureConfigFacade featureConfig, ICrashReporting crashReporting)
    {
        _breachScannerManager = breachScannerManager;
        _eventFacade = eventFacade;
        _featureConfig = featureConfig;
        _crashReporting = crashReporting;
    }

    public int Weight => 1;

    public async Task<bool> IsAvailable()
    {
        bool isFeatureEnabled = await _featureConfig.IsBreachScannerEnabled();
        if (isFeatureEnabled)
        {
            // The manager is consulted only when the config flag is on, so a disabled config
            // short-circuits to false.
            isFeatureEnabled = await _breachScannerManager.IsAvailable();
        }

        return isFeatureEnabled;
    }

    public async Task<bool> IsEnabled()
    {
        return _currentStatus ?? (await GetStatus());
    }

    public async Task<bool> GetStatus()
    {
        // The query is cancelled after 3 seconds. A timeout or any other exception is reported to
        // crash reporting and then falls through to the cached value.
        var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(3));
        try
        {
            bool? isEnabled = await _breachScannerManager.IsEnabled(cancellationTokenSource.Token);
            // A null answer leaves any earlier cached value in place.
            if (isEnabled.HasValue)
            {
                _currentStatus = isEnabled.Value;
            }
        }
        catch (Exception e)
        {
            _crashReporting.SendException(e, true, true);
        }

        // For example, if the first call times out, the cache stays null and false is returned.
        // The next IsEnabled call then queries again.
        return _currentStatus ?? false;
    }

    public async Task EnableDarkWebMonitor()
    {
        await _breachScannerManager.ChangeSubscriptionState(true);
        _ = _eventFacade.Publish(new FeatureScoreChanged()).SafeIgnore();
    }

    public async Task ToggleFeatureStatus(bool enable)
    {
        await _breachScannerManager.ChangeSubscriptionState(enable);
        _ = _eventFacade.Publish(new FeatureScoreChanged()).SafeIgnore();
    }

    public async Task Handle(BreachScannerStateChanged message, CancellationToken token)
    {
        // The cache is updated before the publish, so the recalculation it triggers reads the new
        // value through IsEnabled.
        _currentStatus = message.Enabled;
        await _eventFacade.Publish(new FeatureScoreChanged());
        await _eventFacade.PublishOnUIThreadAsync(new BreachScannerFeatureStateChanged(message.Enabled), nameof(Handle), 81);
    }
}
