/*
 * Defines a toggle view model whose behavior comes entirely from CyberSecSettingsToggleBase,
 * adding no members of its own.
 */
using LorbeRel.Application.Core.Services.CyberSec;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Models.Users;

namespace LorbeRel.Application.Core.ViewModels.ThreatProtection;

public class ThreatProtectionLiteToggleViewModel : CyberSecSettingsToggleBase
{
    /// <summary>
    /// Passes all three dependencies to the base constructor unchanged and in the same order.
    /// </summary>
    public ThreatProtectionLiteToggleViewModel(CurrentUser currentUser, ICyberSecManager cyberSecManager,
        IEventFacade eventFacade)
        : base(currentUser, cyberSecManager, eventFacade)
    {
    }
}
