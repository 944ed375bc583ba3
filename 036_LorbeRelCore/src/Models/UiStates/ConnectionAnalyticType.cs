namespace LorbeRel.Core.Models.UiStates
{
    /// <summary>
    /// Where in the UI a connection was started, for analytics; Unknown is zero.
    /// </summary>
    public enum ConnectionAnalyticType
    {
        Unknown,
        CommandLineQuickConnect,
        CommandLineRecent,
        JumpListQuickConnect,
        JumpListRecent,
        RecentSidePanel,
        RecentTray,
        SpecialityServer,
        Category,
        Country,
        Search,
        QuickConnectTray,
        QuickConnectStatusBar,
        Map,
        AutoConnect,
        Meshnet,
        Reconnect
    }
}
