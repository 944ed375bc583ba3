/*
 * Server groups, each with an explicit or implicit integer value. The attributed members carry a
 * translation key, an analytics name, a custom order and, for specialty groups, an automation id.
 * Many names are aliases that share another member's value, so equality is decided by value, not
 * by name.
 */
using LorbeRel.Core.Attributes;
using LorbeRel.Core.Contracts.Attributes;
using LorbeRel.Resources;
using AnalyticsDescription = LorbeRel.Core.Attributes.AnalyticsDescription;

namespace LorbeRel.Core.Models.Servers;
public enum ServerGroup
{
    [TranslationKey(TranslationKeys.Prop_Connection_Country_Any)]
    [AnalyticsDescription("Any")]
    [EnumCustomOrder(0)]
    Any = 0,

    [TranslationKey(TranslationKeys.Std_Connection_Label_StandardVpn)]
    [AnalyticsDescription("Standard VPN")]
    [EnumCustomOrder(1)]
    Standard = 11,

    [AutomationId("SpecialtyServersDouble")]
    [TranslationKey(TranslationKeys.SpecialityFilter_DoubleVpn)]
    [AnalyticsDescription("Double VPN")]
    [EnumCustomOrder(4)]
    Double = 1,

    [AutomationId("SpecialtyServersOnion")]
    [TranslationKey(TranslationKeys.Alert_CountryList_OnionOverVpn_Title)]
    [AnalyticsDescription("Onion Over VPN")]
    [EnumCustomOrder(6)]
    Onion = 3,

    [AutomationId("SpecialtyServersDedicatedIp")]
    [TranslationKey(TranslationKeys.Prop_Check_Description_DedicatedIp)]
    [AnalyticsDescription("Dedicated IP")]
    [EnumCustomOrder(2)]
    DedicatedIp = 9,

    [AutomationId("SpecialtyServersP2P")]
    [TranslationKey(TranslationKeys.SpecFilter_P2P)]
    [AnalyticsDescription("P2P")]
    [EnumCustomOrder(7)]
    P2P = 15,

    [AutomationId("SpecialtyServersObfuscated")]
    [TranslationKey(TranslationKeys.Helper_Key_Obfuscated)]
    [AnalyticsDescription("Obfuscated")]
    [EnumCustomOrder(5)]
    Obfuscated = 17,

    // Region groups and the standard group's long name, as 029's analytics context setter names
    // them; the region values are chosen to clash with no other member.
    Europe = 101,
    Asia_Pacific = 102,
    /// <summary>
    /// This alias shares 11 with Standard but carries none of its attributes, and Enum.ToString for
    /// 11 may return either name.
    /// </summary>
    Standard_VPN_servers = Standard,

    [AutomationId("SpecialtyServersDedicatedServer")]
    [TranslationKey(TranslationKeys.Common_Category_DedicatedServers)]
    [AnalyticsDescription("Dedicated Server")]
    [EnumCustomOrder(3)]
    DedicatedServer = 33,

    // Members the application's callers use
    Africa_The_Middle_East_And_India,
    /// <summary>
    /// Implicit values count on from DedicatedServer's 33: Africa_The_Middle_East_And_India is 34,
    /// AllCountries 35, and so on up to CountryContinentOverride at 40.
    /// </summary>
    AllCountries,
    AllServers,
    City,
    Complete,
    Country,
    CountryContinentOverride,
    DEDICATED_IP = DedicatedIp,
    /// <summary>
    /// Implicit numbering restarts at an alias's value plus one. A plain member after DEDICATED_IP
    /// would therefore be 10, and one after Dedicated_server would be 34, equal to
    /// Africa_The_Middle_East_And_India, so the members that follow aliases are given explicit
    /// values.
    /// </summary>
    DServerCountry = 41,
    Dedicated,
    DedicatedIP = DedicatedIp,
    DedicatedIpServers = 43,
    DedicatedServers,
    Dedicated_IP = DedicatedIp,
    Dedicated_ip = DedicatedIp,
    Dedicated_server = DedicatedServer,
    DoubleVpn = 45,
    DoubleVpnServers,
    Double_VPN = DoubleVpn,
    ExitNode = 47,
    ExitNodes,
    Fastest,
    Groups,
    Knocknock,
    Legacy,
    Legacy_double_VPN,
    MESHNET_EXIT,
    Meshnet,
    /// <summary>
    /// NONE and None are both 56; default(ServerGroup) is Any (0).
    /// </summary>
    NONE,
    None = NONE,
    Normal = 57,
    ObfuscatedServers,
    ObfuscatedServersV2,
    OneTimePasswords,
    OnionOverVpn,
    Onion_VPN,
    Secure,
    SpecialUsOrFastest,
    SpecialityGroup,
    Specialty,
    SpecificServer,
    TOR,
    Tor = TOR,
    Undefined = 69,
    Unknown,
    VirtualDedicatedIp,
    Wildcard,

    // Members the application's callers use
    Incompatible,
    Unspecified,
    Dynamic,
    Legacy_Default,
    UNDEFINED = Undefined
}
