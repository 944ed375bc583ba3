/*
 * Watches the monitor feature config and, when digital footprint switches from disabled to
 * enabled, calls the disclaimer requirement updater's walkthrough-changed hook. The starting value
 * is captured in the constructor before subscribing, and Dispose ends the options-change
 * subscription.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Monitor.Models;
using System;

namespace LorbeRel.Application.UIServices.FeatureDisclaimer;

public partial class FeatureDisclaimerConfigWatcher : IDisposable
{
    private readonly IFeatureDisclaimerRequirementUpdater _featureDisclaimerRequirementUpdater;
    private readonly IOptionsMonitor<MonitorFeatureConfig> _monitorFeatureConfig;
    private readonly ILogger<FeatureDisclaimerConfigWatcher> _logger;
    private readonly IDisposable? _monitorSubscription;

    private bool _currentIsDigitalFootprintEnabledValue;

    public FeatureDisclaimerConfigWatcher(
        IFeatureDisclaimerRequirementUpdater featureDisclaimerRequirementUpdater,
        IOptionsMonitor<MonitorFeatureConfig> monitorFeatureConfig,
        ILogger<FeatureDisclaimerConfigWatcher> logger)
    {
        _featureDisclaimerRequirementUpdater = featureDisclaimerRequirementUpdater;
        _monitorFeatureConfig = monitorFeatureConfig;
        _logger = logger;

        _currentIsDigitalFootprintEnabledValue = _monitorFeatureConfig.CurrentValue.IsDigitalFootprintEnabled;

        _monitorSubscription = _monitorFeatureConfig.OnChange(ListenToMonitorChanges);
    }

    private void ListenToMonitorChanges(MonitorFeatureConfig fc)
    {
        // Acts only on a false-to-true change relative to the stored value; a change that leaves
        // the flag enabled, or one that disables it, does nothing.
        if (fc.IsDigitalFootprintEnabled && !_currentIsDigitalFootprintEnabledValue)
        {
            LogDigitalFootprintEnabled();
            _currentIsDigitalFootprintEnabledValue = fc.IsDigitalFootprintEnabled;
            _featureDisclaimerRequirementUpdater.HandleWalkthroughRequirementsChanged();
        }
    }

    public void Dispose()
    {
        _monitorSubscription?.Dispose();
    }

    /// <summary>
    /// Source-generated debug log through the LoggerMessage attribute.
    /// </summary>
    [LoggerMessage(LogLevel.Debug, "Digital footprint enabled")]
    private partial void LogDigitalFootprintEnabled();
}
