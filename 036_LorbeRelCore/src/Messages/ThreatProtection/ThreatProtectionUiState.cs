namespace LorbeRel.Core.Messages.ThreatProtection
{
    /// <summary>
    /// The overall protection state the threat protection views show.
    /// </summary>
    public enum ThreatProtectionUiState
    {
        Protected,
        Check,
        NotProtected,
        AllOn,
        ProtectionDisabled,
        ThreatsDetected,
        MiniNotificationBar
    }
}
