namespace LorbeRel.Core.Enums;

/// <summary>
/// Enum containing all available dialog types
/// </summary>
public enum DialogService
{
    /// <summary>
    /// Names match view model type names.
    /// </summary>
    NotSubscribedTpStandaloneViewModel,
    AppDeprecatedViewModel,
    NoAssignedDedicatedIpViewModel,
    DedicatedIpExpiredViewModel,
    DedicatedServerExpiredViewModel,

    // Members the application's callers use
    DedicatedIpUpsell,
    DedicatedServerExpired,
    DwmAddEmailEmptyState,
    DwmRedirect,
    ExpiredVpnSubscription,
    OfferPlanSelect,
    OnboardingDwm,
    ThreatProtection,
    VirtualDedicatedIpExpired,

    // Members 033's threat protection callers use
    ExpiredPlan,
    ThreatProtectionUpsell
}
