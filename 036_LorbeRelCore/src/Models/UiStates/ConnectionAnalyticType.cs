/*
 * Lists the UI origins of a connection for analytics, implicitly numbered from Unknown at 0 to
 * TriggeredFromMap at 43.
 */
namespace LorbeRel.Core.Models.UiStates
{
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
        /// <summary>
        /// Reconnect is 16, so AutoConnectRetry after it is 17. Inserting a member anywhere before
        /// the end renumbers every member after it, which matters wherever these values are stored
        /// or sent as integers.
        /// </summary>
        Reconnect,

        // Members the application's callers use
        AutoConnectRetry,
        CountryClick,
        DedicatedIpServerPopup,
        DeviceResume,
        LauncherJumpList,
        LauncherSecondaryTileFavorites,
        LauncherSecondaryTileRecents,
        LauncherTileQuickConnect,
        LeftHandPanel,
        MESHNET_APP,
        MeshnetSendTrafficToDevice,
        MeshnetTrayStart,
        Other,
        QuickConnectMainButton,
        RecentConnect,
        SearchResults,
        SecondaryTileSpecialtyServer,
        SecondaryTileSpecialtyServerOnionOver,
        SecondaryTileSpecialtyServerOnionOverObfuscatedServers,
        SecondaryTileSpecialtyServerP2p,
        SecondaryTilesRecommended,
        ServerMenu,
        TrayConnectClick,
        TrayHome,
        TrayOpenConnectionRecents,
        TrayQuickConnect,
        TriggeredFromMap
    }
}
