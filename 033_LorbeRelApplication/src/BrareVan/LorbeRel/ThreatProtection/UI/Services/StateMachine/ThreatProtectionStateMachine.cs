using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions.AdAndTrackerBlocker;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Models.Notifications.ThreatProtection;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;

/// <summary>
/// One change at a time: the whole feature is web, file and vulnerability protection started or
/// stopped together; the ad and tracker blocker is web protection, whose state follows its
/// manager's state messages. Advanced browsing protection has no feature behind it in the app, so
/// it stays Disabled and a change to it is not made.
/// </summary>
public class ThreatProtectionStateMachine : IThreatProtectionStateMachine, IEventHandler<WebProtectionStateChanged>
{
    private readonly SemaphoreSlim _oneChange = new(1, 1);
    private readonly IThreatProtectionManager _threatProtectionManager;
    private readonly IWebProtectionManager _webProtectionManager;

    public ThreatProtectionStateMachine(IThreatProtectionManager threatProtectionManager, IWebProtectionManager webProtectionManager)
    {
        _threatProtectionManager = threatProtectionManager;
        _webProtectionManager = webProtectionManager;
    }

    public ThreatProtectionFeatureState AdAndTrackerBlockerState { get; private set; } = ThreatProtectionFeatureState.Disabled;

    public ThreatProtectionFeatureState AdvancedBrowsingProtectionState => ThreatProtectionFeatureState.Disabled;

    public Task Handle(WebProtectionStateChanged message, CancellationToken cancellationToken)
    {
        AdAndTrackerBlockerState = message.State;
        return Task.CompletedTask;
    }

    /// <summary>
    /// SwitchCurrentTo turns an enabled feature off and a disabled one on; forceTurnOn starts it
    /// without asking the user's demands first.
    /// </summary>
    public async Task<bool> ExecuteStateChange(IThreatProtectionStateAction action, ExecuteAction executeAction, bool forceTurnOn, ThreatProtectionFeatureTrigger trigger)
    {
        var caller = trigger switch
        {
            ThreatProtectionFeatureTrigger.User => ThreatProtectionFeatureCallerOrigin.User,
            ThreatProtectionFeatureTrigger.ViewHandler => ThreatProtectionFeatureCallerOrigin.AppStartup,
            _ => ThreatProtectionFeatureCallerOrigin.Application,
        };

        await _oneChange.WaitAsync().ConfigureAwait(false);
        try
        {
            switch (action)
            {
                case ThreatProtectionFeatureAction when executeAction == ExecuteAction.Deactivate:
                    return await _threatProtectionManager.StopAllFeatures(caller).ConfigureAwait(false);
                case ThreatProtectionFeatureAction:
                    return await _threatProtectionManager.StartAllFeatures(!forceTurnOn, caller).ConfigureAwait(false);
                case AdAndTrackerBlockerAction:
                    var turnOn = executeAction == ExecuteAction.Activate
                                 || (executeAction == ExecuteAction.SwitchCurrentTo && AdAndTrackerBlockerState != ThreatProtectionFeatureState.Enabled);
                    return turnOn
                        ? await _webProtectionManager.Start(!forceTurnOn, caller).ConfigureAwait(false)
                        : await _webProtectionManager.Stop(caller).ConfigureAwait(false);
                default:
                    return false;
            }
        }
        finally
        {
            _oneChange.Release();
        }
    }
}
