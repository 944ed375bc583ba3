/*
 * Launch options covering a server target by id, name, group or recent entry, update and jumplist
 * origins, a deep link and flags; Connect and five other flags are get-only, while the rest have
 * setters.
 */
namespace LorbeRel.Core.Contracts.Interfaces.Startup;

public interface IStartupArgs
{
    bool Connect { get; }

    bool Disconnect { get; set; }

    string? ServerIdArg { get; set; }

    string? ServerName { get; set; }

    string? GroupName { get; set; }

    string? RecentName { get; set; }

    bool StartedFromUpdate { get; set; }

    string? UpdateUrl { get; set; }

    bool AttemptFromJumplist { get; set; }

    string? DeepLink { get; set; }

    /// <summary>
    /// Nullable integer form kept alongside the string ServerIdArg.
    /// </summary>
    int? ServerId { get; set; }

    bool IsDefaultArgs();

    bool IsArgumentsInvalid();

    bool WasRestarted { get; }

    bool SkipOnboarding { get; }

    bool ScheduledStart { get; set; }

    bool AcceptDataConsent { get; }

    bool AutoStart { get; set; }

    bool SkipTpInfoPopup { get; }

    bool EnableVpnStats { get; }
}
