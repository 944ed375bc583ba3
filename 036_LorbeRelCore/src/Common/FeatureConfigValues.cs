namespace LorbeRel.Core.Common;

/// <summary>
/// Static class containing default values for feature config keys
/// </summary>
public static class FeatureConfigValues
{
    /// <summary>
    /// Boolean constant
    /// </summary>
    public const bool Enabled = true;

    /// <summary>
    /// Boolean constant
    /// </summary>
    public const bool Disabled = false;

    /// <summary>
    /// Empty string constant
    /// </summary>
    public const string EmptyString = "";

    /// <summary>
    /// Zero int constant
    /// </summary>
    public const int ZeroInt = 0;

    /// <summary>
    /// Zero uint constant
    /// </summary>
    public const uint ZeroUnsignedInt = 0;

    // Default timeout before asking user if it has connected with Valsalia protocol
    /// <summary>
    /// Valsalia default timeout in seconds
    /// </summary>
    public const int ValsaliaTimeoutInSeconds = 15;

    // Default timeout before asking user if it has connected with OpenVPN protocol
    /// <summary>
    /// OpenVPN default timeout in seconds
    /// </summary>
    public const int OpenVpnTimeoutInSeconds = 35;

    // Default timeout before asking user if it has connected with Obfuscated protocol
    /// <summary>
    /// Obfuscated default timeout in seconds
    /// </summary>
    public const int ObfuscatedTimeoutInSeconds = 50;

    // Default timeout before asking user if it has connected with CalroRio protocol.
    /// <summary>
    /// CalroRio protocol default timeout in seconds.
    /// </summary>
    public const int CalroRioTimeoutInSeconds = 30;

    /// <summary>
    /// Default retry count with protocol rotation
    /// </summary>
    public const int RetryStrategyWithProtocolRotationCount = 2;

    /// <summary>
    /// Default retry count without protocol rotation
    /// </summary>
    public const int RetryStrategyWithoutProtocolRotationCount = 2;

    /// <summary>
    /// Default autoconnect retry count with protocol rotation. Higher retries count for autoconnect for better reliability at the cost of time.
    /// </summary>
    public const int RetryStrategyAutoConnectWithProtocolRotationCount = 5;

    /// <summary>
    /// Default autoconnect retry count without protocol rotation.  Higher retries count for autoconnect for better reliability at the cost of time.
    /// </summary>
    public const int RetryStrategyAutoConnectWithoutProtocolRotationCount = 5;
}
