/*
 * Groups snake_case analytics literals into nested static classes by area: search tabs, connection
 * kinds, the sort menu, and one class per tab. Unlike the nameof-based classes, these values are
 * free text, so several constants in different classes hold the same string. Changing one of them
 * leaves its twins unchanged. Each public const value is compiled into the code that reads it.
 */
namespace LorbeRel.Application.ViewModels.Search;

public static class AnalyticsConsts
{
    public const string HomeScreenFormReference = "home_screen";
    public const string ConnectItemName = "connect";

    /// <summary>
    /// Each TabAnalyticsItemValue names one search tab. CountryTabAnalyticsItemValue and
    /// Connection.CountryItemValue both hold "country", yet they are separate constants.
    /// </summary>
    public static class SearchTabs
    {
        public const string TabAnalyticsReference = "search";
        public const string TabAnalyticsItemName = "filter";
        public const string SearchSubmittedItemName = "search_submitted";

        public const string DedicatedIpTabAnalyticsItemValue = "dedicated_ip";
        public const string DedicatedServerTabAnalyticsItemValue = "dedicated_server";
        public const string DoubleVpnTabAnalyticsItemValue = "double_vpn";
        public const string ObfuscatedTabAnalyticsItemValue = "obfuscated";
        public const string CountryTabAnalyticsItemValue = "country";
        public const string OnionOverVpnTabAnalyticsItemValue = "onion_over_vpn";
        public const string MeshnetTabAnalyticsItemValue = "meshnet";
    }

    public static class Connection
    {
        public const string CountryItemValue = "country";
        public const string CityItemValue = "city";
        public const string FastestItemValue = "fastest";

        public const string ConnectSearchSubmittedItemName = "connect_search_submitted";
    }

    /// <summary>
    /// The two ItemClicked values match the two ServerListSortType members, Popularity and AToZ.
    /// The four IconClick references match the four ServerListSortGroup members.
    /// </summary>
    public static class Sort
    {
        public const string ItemClickAnalyticsReference = "sort_menu";
        public const string ItemClickAnalyticsItemName = "sort_option";
        public const string ItemClickedAnalyticsPopularityValue = "by_popularity";
        public const string ItemClickedAnalyticsAToZValue = "alphabetically";

        public const string IconClickAnalyticsItemName = "sort";
        /// <summary>
        /// Each IconClick reference equals the TabFormReference of the matching tab class. For
        /// example, IconClickDoubleVpnGroupAnalyticsReference and DoubleVpn.TabFormReference both
        /// hold "search_double_vpn".
        /// </summary>
        public const string IconClickDoubleVpnGroupAnalyticsReference = "search_double_vpn";
        public const string IconClickCountryGroupAnalyticsReference = "search_country";
        public const string IconClickOnionGroupAnalyticsReference = "search_onion_over_vpn";
        public const string IconClickObfuscatedGroupAnalyticsReference = "search_obfuscated";
    }

    public static class Country
    {
        public const string TabFormReference = "search_country";
    }

    public static class DedicatedIp
    {
        public const string TabFormReference = "search_dip";
        /// <summary>
        /// GetBannerLearnMore holds "learn_more" here and also in DedicatedServer.
        /// </summary>
        public const string GetBannerLearnMore = "learn_more";
        public const string SetupBannerChooseLocation = "banner_dip_choose_location";
    }

    public static class DedicatedServer
    {
        public const string TabFormReference = "search_dedicated_server";
        /// <summary>
        /// Within DedicatedServer, some constants hold equal strings in pairs.
        /// GetBannerShownItemName and GetBannerLearnMoreFromReference are both
        /// "search_banner_dedicated_server_upsell", and the two finish-setup constants are both
        /// "search_banner_dedicated_server_finish_setup".
        /// </summary>
        public const string GetBannerShownItemName = "search_banner_dedicated_server_upsell";
        public const string GetBannerLearnMore = "learn_more";
        public const string GetBannerLearnMoreFromReference = "search_banner_dedicated_server_upsell";
        public const string SetupBannerShownItemName = "search_banner_dedicated_server_finish_setup";
        public const string SetupBannerActivateServer = "finish_setup";
        public const string SetupBannerActivateServerFromReference = "search_banner_dedicated_server_finish_setup";
        public const string ManageClicked = "manage_server";
    }

    public static class DoubleVpn
    {
        public const string TabFormReference = "search_double_vpn";
    }

    public static class Meshnet
    {
        /// <summary>
        /// The Meshnet tab reference sits alongside three action values, whose strings are free
        /// text like the rest of this class.
        /// </summary>
        public const string TabFormReference = "search_meshnet";
        public const string ManageDevices = "manage_devices";
        public const string InfoBannerTurnOn = "turn_on";
        public const string LinkDevicesBannerLinkDevice = "link_device";
    }

    public static class Obfuscated
    {
        public const string TabFormReference = "search_obfuscated";
    }

    public static class Onion
    {
        public const string TabFormReference = "search_onion_over_vpn";
    }
}
