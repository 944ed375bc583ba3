namespace LorbeRel.Core.Models.Settings
{
    /// <summary>
    /// Automatic is zero, so an unset value means Automatic.
    /// </summary>
    public enum AutoConnectSettingsType
    {
        Automatic,
        Manual,

        // Members the application's callers use
        AutomaticServerSelection,
        ManualServerSelection
    }
}
