/*
 * Root settings model for the "service" key; the nested section objects start as new instances and
 * UpdateChannel as an empty string, so unset parts are not null.
 */
using BrareVan.Infrastructure.Settings;

namespace LorbeRel.Service.Contracts.Models;

[ConfigDto(Key = "service")]
public class ServiceSettings
{
    public KillSwitchSettings KillSwitch { get; set; } = new KillSwitchSettings();
    public InternetKillSwitchSettings InternetKillSwitch { get; set; } = new InternetKillSwitchSettings();
    public SplitTunnelingSettings SplitTunneling { get; set; } = new SplitTunnelingSettings();
    /// <summary>
    /// These property names also serve as storage keys for the store's scalar getters and setters
    /// through nameof.
    /// </summary>
    public string UpdateChannel { get; set; } = string.Empty;
    public bool IsLocalNetworkBlockEnabled { get; set; }
    public bool AllowIncomingConnections { get; set; }
    public bool IsMeshnetWindowsMultiUserTurnOffEnabled { get; set; }
    public bool IsPostQuantumCryptographyEnabled { get; set; }
}
