/*
 * Tags that name where a request to start or change threat protection features came from, so
 * callers can pass their origin along. No member has an explicit value, so each is numbered by its
 * position starting at zero. Inserting or reordering members renumbers every member after it,
 * which matters wherever these values are stored or compared as integers.
 */
namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

public enum ThreatProtectionFeatureCallerOrigin
{
    /// <summary>
    /// First member, so its value is zero and it is what a default-initialized variable of this
    /// type holds.
    /// </summary>
    StartAllFromOnboarding,

    // Members the application's callers use
    Api,
    AppStartup,
    Application,
    FileProtectionDeepScan,
    FileProtectionPause,
    FileProtectionToggle,
    FileProtectionToggleSidebar,
    Meshnet,
    Pause,
    PauseFileProtection,
    ServiceRestart,
    Startup,
    SubscriptionExpired,
    Timer,
    TpSideBarToggle,
    TpToggle,
    TpToggleAutoStart,
    TpToggleManualStart,
    Tray,
    TrayWindow,
    UIIntentCategory,
    VulnerabilityDetectionToggle,
    VulnerabilityDetectionToggleSidebar,
    WebProtectionToggle,
    WebProtectionToggleSidebar,

    // Members the application's callers use
    ApplicationCard,
    Automatic,
    DangerModal,
    Manual,
    Onboarding,
    User,

    // Member 011's security score features use
    SecurityScore
}
