/*
 * Holds the snake_case key names for a service popup payload as internal constants, usable only
 * within this assembly. Several keys come in pairs where one carries a trigger_ prefix:
 * trigger_scm_status and scm_status, trigger_pid_alive and pid_alive, and trigger_vpn_lifetime and
 * vpn_lifetime.
 */
namespace LorbeRel.Application.Services.Resiliency.PopupReason;

internal static class ServicePopupPayloadKeys
{
    /// <summary>
    /// Each const value is copied into every place that uses it, so renaming a value changes the
    /// key written by each of those places once they are rebuilt.
    /// </summary>
    public const string Name = "name";
    public const string SchemaVersion = "schema_version";
    public const string Reason = "reason";
    public const string TriggerSource = "trigger_source";
    public const string TriggerStatus = "trigger_status";
    /// <summary>
    /// Key names carry units that differ from key to key: ms for trigger_age_ms and show_delay_ms,
    /// s for app_uptime_s, min for os_uptime_min, and seconds in seconds_since_app_restart.
    /// </summary>
    public const string TriggerAgeMs = "trigger_age_ms";
    public const string SecondsSinceAppRestart = "seconds_since_app_restart";
    public const string ServiceIsRestarting = "service_is_restarting";
    public const string LastStatus = "last_status";
    public const string ShownCountThisSession = "shown_count_this_session";
    public const string AppVersion = "app_version";
    public const string ServiceVersion = "service_version";
    public const string LastKnownServiceVersion = "last_known_service_version";
    public const string AppStartedAfterUpdate = "app_started_after_update";
    public const string AppUptimeSeconds = "app_uptime_s";
    public const string OsUptimeMinutes = "os_uptime_min";
    public const string RestartRecovered = "restart_recovered";
    public const string IncidentOpen = "incident_open";
    public const string ShowDelayMs = "show_delay_ms";
    public const string ServiceSeenReadyBefore = "service_seen_ready_before";
    public const string TriggerScmStatus = "trigger_scm_status";
    public const string TriggerPidAlive = "trigger_pid_alive";
    public const string TriggerVpnLifetime = "trigger_vpn_lifetime";
    public const string ScmStatus = "scm_status";
    public const string StartType = "start_type";
    public const string ServiceInstalled = "service_installed";
    public const string PidAlive = "pid_alive";
    public const string ServiceStateReady = "service_state_ready";
    public const string VpnLifetime = "vpn_lifetime";

    /// <summary>
    /// updater_scm_status and updater_start_type repeat scm_status and start_type with an updater_
    /// prefix, as tp_scm_status below does with tp_.
    /// </summary>
    public const string AllowBackgroundProcesses = "allow_background_processes";
    public const string SilentStartAvailable = "silent_start_available";
    public const string AppElevated = "app_elevated";
    public const string UpdaterScmStatus = "updater_scm_status";
    public const string UpdaterStartType = "updater_start_type";

    /// <summary>
    /// tp is the threat protection short name from BridaLiaStateKeys.
    /// </summary>
    public const string TpScmStatus = "tp_scm_status";
    public const string RestartCheckEnabled = "restart_check_enabled";

    /// <summary>
    /// vpn_busy, meshnet_enabled, split_tunneling_enabled and kill_switch_enabled match the
    /// ServiceUsageState members VpnBusy, MeshnetEnabled, SplitTunnelingEnabled and
    /// KillSwitchEnabled by name.
    /// </summary>
    public const string DecidingBlocker = "deciding_blocker";
    public const string VpnState = "vpn_state";
    public const string VpnBusy = "vpn_busy";
    public const string MeshnetEnabled = "meshnet_enabled";
    public const string SplitTunnelingEnabled = "split_tunneling_enabled";
    public const string KillSwitchEnabled = "kill_switch_enabled";
}
