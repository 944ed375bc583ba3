/*
 * Gathers the service's top-level settings: feature flags, the kill switch, internet kill switch
 * and split tunneling sections, the update channel and periodic task times. Nested sections and
 * arrays start non-null, so readers need no null checks for them.
 */
using LorbeRel.Core.SplitTunneling;

namespace LorbeRel.Service.Contracts.Models.Settings
{
    public class ServiceSettings
    {
        public bool IsLocalNetworkBlockEnabled { get; set; }
        public bool CanSendAnonymousData { get; set; }
        public bool AllowIncomingConnections { get; set; }
        public bool IsMeshnetWindowsMultiUserTurnOffEnabled { get; set; }
        public bool IsPostQuantumCryptographyEnabled { get; set; }
        public KillSwitchSettings KillSwitch { get; set; } = new KillSwitchSettings();
        public InternetKillSwitchSettings InternetKillSwitch { get; set; } = new InternetKillSwitchSettings();
        /// <summary>
        /// Unlike the other strings here, this stays null until set.
        /// </summary>
        public string DeviceId { get; set; }
        public SplitTunnelingSettings SplitTunneling { get; set; } = new SplitTunnelingSettings();
        public string UpdateChannel { get; set; } = string.Empty;
        public PeriodicTasksTime[] PeriodicTasksTimes { get; set; } = [];
    }
}
