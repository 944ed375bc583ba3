/*
 * On the first launch of the app with a threat-protection-only subscription, this drives the
 * threat protection state machine through an Activate change and then, if that reports true, a
 * Deactivate change, unless an opt-in has been requested. Handle only records the AppFirstLaunched
 * message in a flag, so that message must arrive before Execute for anything to happen. Execute
 * checks the subscription, asks ShouldThreatProtectionBeStopped, and then clears the flag. Later
 * Execute calls therefore do nothing until another first-launch message arrives.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using LorbeRel.Core.Models.ThreatProtection.Initiator;
using LorbeRel.Core.Interfaces.ThreatProtection.Initiator;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;
using LorbeRel.Core.Models.Notifications.Other;

namespace LorbeRel.Application.UIServices.Shell.Startup.Handlers;

public class ThreatProtectionStandaloneSubscriptionHandler : IStartupViewHandler, IEventHandler<AppFirstLaunched>
{
    private readonly IThreatProtectionSubscriptionHelper _threatProtectionSubscriptionHelper;
    private readonly IThreatProtectionStateMachine _stateMachine;
    private readonly IThreatProtectionFirefoxDemander _demander;
    private readonly ILogger _log;

    private bool _isAppFirstLaunched;

    public ThreatProtectionStandaloneSubscriptionHandler(
        IThreatProtectionSubscriptionHelper threatProtectionSubscriptionHelper,
        IThreatProtectionStateMachine stateMachine,
        IThreatProtectionFirefoxDemander demander,
        ILogger<ThreatProtectionStandaloneSubscriptionHandler> log)
    {
        _threatProtectionSubscriptionHelper = threatProtectionSubscriptionHelper;
        _stateMachine = stateMachine;
        _demander = demander;
        _log = log;
    }

    public async Task<bool> Execute(CancellationToken cancellationToken)
    {
        _log.LogInformation("Starting Executing {name}", GetType().Name);

        var threatProtectionOnlySubscription =
            await _threatProtectionSubscriptionHelper.IsTPOnlySubscription().ConfigureAwait(false);

        if (await ShouldThreatProtectionBeStopped(threatProtectionOnlySubscription))
        {
            await _stateMachine.ExecuteStateChange(
                new ThreatProtectionFeatureAction(),
                ExecuteAction.Deactivate,
                false,
                ThreatProtectionFeatureTrigger.ViewHandler).ConfigureAwait(false);
        }

        // The flag is cleared on every path, including when no state change ran.
        _isAppFirstLaunched = false;

        _log.LogInformation("Finished Executing {name}", GetType().Name);

        return true;
    }

    public Task Handle(AppFirstLaunched message, CancellationToken token)
    {
        _isAppFirstLaunched = true;

        return Task.CompletedTask;
    }

    /// <summary>
    /// This is not a pure check. When both conditions hold and no opt-in is requested, it performs
    /// the Activate state change and returns that call's result, which Execute then answers with a
    /// Deactivate. Example: a TP-only subscription on first launch, with no opt-in and Activate
    /// returning true, gives true.
    /// </summary>
    private async Task<bool> ShouldThreatProtectionBeStopped(bool threatProtectionOnlySubscription)
    {
        if (!threatProtectionOnlySubscription
            || !_isAppFirstLaunched)
        {
            return false;
        }

        var demandType = await _demander.QueryDemandApplies().ConfigureAwait(false);
        // An opt-in request leaves the state machine untouched.
        if (demandType == DemandType.OptInRequested)
        {
            return false;
        }

        return await _stateMachine.ExecuteStateChange(
            new ThreatProtectionFeatureAction(),
            ExecuteAction.Activate,
            false,
            ThreatProtectionFeatureTrigger.ViewHandler).ConfigureAwait(false);
    }
}
