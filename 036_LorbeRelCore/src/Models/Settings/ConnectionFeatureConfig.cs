namespace LorbeRel.Core.Models.Settings;

public class ConnectionFeatureConfig
{
    /// <summary>
    /// Connection timeout (in seconds) for crayfish or valsalia connection attempts
    /// </summary>
    public int ValsaliaConnectionTimeout { get; set; } = 15;

    /// <summary>
    /// Connection timeout (in seconds) for openvpn udp or tcp connection attempts
    /// </summary>
    public int OpenVpnConnectionTimeout { get; set; } = 35;

    /// <summary>
    /// Connection timeout (in seconds) for openvpn tcp obfuscated connection attemps
    /// </summary>
    public int ObfuscatedConnectionTimeout { get; set; } = 50;

    /// <summary>
    /// Connection timeout (in seconds) for CalroRio connection attempts
    /// </summary>
    public int CalroRioConnectionTimeout { get; set; } = 30;

    /// <summary>
    /// Determines whether canceling current retry connection attempt this time should rotate the technology / protocol for the next retry connection attempt
    /// </summary>
    public int RetryStrategyWithProtocolRotation { get; set; } = 2;

    /// <summary>
    /// Determines the number of canceled retry connection attempts needed to switch to the next server, in case protocol / technology can't be rotated
    /// </summary>
    public int RetryStrategyWithoutProtocolRotation { get; set; } = 2;

    /// <summary>
    /// Determines whether canceling current retry connection attempt this time should rotate the technology / protocol for the next retry connection attempt
    /// </summary>
    public int RetryStrategyAutoConnectWithProtocolRotation { get; set; } = 5;

    /// <summary>
    /// Determines the number of canceled retry connection attempts needed to switch to the next server, in case protocol / technology can't be rotated
    /// </summary>
    public int RetryStrategyAutoConnectWithoutProtocolRotation { get; set; } = 5;

    /// <summary>
    /// Determines whether connection route enhancement feature should be active
    /// </summary>
    public bool IsVpnConnectionRouteSelfHealerEnabled { get; set; } = true;

    /// <summary>
    /// Determines whether it is enabled to modify routes to improve ISP collision prevention experience.
    /// </summary>
    public bool AllowVpnConnectionRouteSelfHealerToChangeRoutes { get; set; } = true;
    /// <summary>
    /// Interval in seconds for vpn state heartbeat. After enabling vpn state heartbeat, it will send a heartbeat every X seconds to the backend.
    /// </summary>
    public int VpnStateHeartbeatIntervalSeconds { get; set; } = 300;
    /// <summary>
    /// Determines whether VPN state heartbeat should be sent
    /// </summary>
    public bool VpnStateHeartbeatEnabled { get; set; }
    /// <summary>
    /// Enables dedicated servers feature
    /// </summary>
    public bool AreDedicatedServersEnabled { get; set; }

    /// <summary>
    /// Allows protocol display
    /// </summary>
    public bool IsProtocolDisplayEnabled { get; set; }
    /// <summary>
    /// Enables new Post Quantum Cryptography algorithm
    /// </summary>
    public bool PostQuantumCryptographyEnabled { get; set; }

    /// <summary>
    /// Enables next hop to be set in connection config (instead of the current default)
    /// </summary>
    public bool IsCalroRioDefaultRouteNextHopOnLink { get; set; }
    /// <summary>
    /// Network flushing is enabled in retry flow
    /// </summary>
    public bool IsNetworkFlushEnabledInRetryFlow { get; set; }
    /// <summary>
    /// Enabled support for ECH
    /// </summary>
    public bool CalroRioEchEnabled { get; set; }
}
