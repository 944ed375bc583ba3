namespace LorbeRel.Core.Models.Analytics;
/// <summary>
/// Members have no explicit values, so each one's number is its position; inserting or reordering
/// shifts every later value.
/// </summary>
public enum ConnectOrigin
{
    Unknown,
    CommandLineQuickConnect,
    CommandLineRecent,
    JumpListQuickConnect,
    JumpListRecent,
    Recent,
    RecentSidePanel,
    RecentDashboard,
    SpecialityServer,
    SpecialityServerDashboard,
    Category,
    CategoryDashboard,
    Country,
    CountryDashboard,
    Search,
    SearchDashboard,
    QuickConnect,
    QuickConnectStatusBar,
    QuickConnectDashboards,
    Map,
    AutoConnect,
    Meshnet,
    MeshnetDashboard,
    Reconnect,
    Onboarding,
    ThreatProtectionLite,
    App,
    Notification,
    Tray,
    Url,
    Widget
}
