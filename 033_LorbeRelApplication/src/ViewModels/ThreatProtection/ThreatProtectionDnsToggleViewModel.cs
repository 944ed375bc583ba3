/*
 * Declares a view model that adds no members of its own and inherits all of its behavior from
 * CyberSecSettingsToggleBase.
 */
using LorbeRel.Core.Interfaces;
using LorbeRel.Application.Core.Services.CyberSec;
using LorbeRel.Core.Interfaces.ThreatProtection;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;

namespace LorbeRel.Application.ViewModels.ThreatProtection;

public class ThreatProtectionDnsToggleViewModel : CyberSecSettingsToggleBase
{
    /// <summary>
    /// All three dependencies are passed to the base constructor unchanged.
    /// </summary>
    public ThreatProtectionDnsToggleViewModel(IThreatProtectionSubscriptionHelper threatProtectionSubscriptionHelper, ICyberSecManager cyberSecManager, IEventFacade eventFacade)
        : base(threatProtectionSubscriptionHelper, cyberSecManager, eventFacade)
    {
    }
}
