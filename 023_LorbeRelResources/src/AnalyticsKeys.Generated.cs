/*
 * Keeps a table of named string codes as public constants and turns a code back into its
 * constant's name. GetNames reads the class's own public fields through reflection on every call.
 * It compares each field's value with the given code and returns the first matching field's name,
 * or an empty string. The only data is the constants themselves, so no call order matters and
 * concurrent lookups share nothing mutable.
 */
using System.Reflection;

namespace LorbeRel.Resources
{
    /// <summary>
    /// Static class holding only compile-time constants and one lookup method. Adding a public
    /// string constant here is enough for GetNames to find it, because the lookup reads the field
    /// list at run time rather than keeping its own copy.
    /// </summary>
    public static class AnalyticsKeys
    {
        /// <summary>
        /// Each constant pairs a field name with a code string, and GetNames maps the code back to
        /// exactly that field name. Renaming a field therefore changes what GetNames returns for
        /// its code. Because C# const values are copied into any assembly that uses them at compile
        /// time, changing a code here does not reach already-built callers until they are
        /// recompiled.
        /// </summary>
        public const string SingUpView = "487tkcm589";
        public const string PaySuccess = "523yshx398";
        public const string SignUpSuccess = "371qhqs182";
        public const string CyberSec = "241phgq854";
        public const string StartOnStartUp = "520cqiv407";
        public const string InternetKill = "704oaou323";
        public const string AppKill = "856tomi856";
        public const string InvisibleLan = "813ezfp328";
        public const string Notifications = "536xjqf354";
        public const string StartMinimized = "773wlwd980";
        public const string CustomDNS = "125ycyk726";
        public const string AddDns = "734zvrx712";
        public const string ObfuscatedServers = "631qtrp255";
        public const string RunDiagnostics = "209ptbs905";
        public const string HelpCenter = "921hhba522";
        public const string RecommendedProtocol = "972clos536";
        public const string Shown = "783krxc588";
        public const string Proceed = "113koik862";
        public const string ProceedYes = "849cych356";
        public const string ProceedNo = "964kwyf925";
        public const string ProceedChange = "598klnw219";
        public const string LogInAgain = "546otvb873";
        public const string ProceedInstall = "466egsc807";
        public const string DetectedInsecureWifi = "168apwl807";
        public const string ProceedEnable = "476rvds379";
        public const string ProceedPricing = "778gsog273";
        public const string SuccessPricing = "291wzvi307";
        public const string Tray = "709ihwk863";
        public const string Popup = "287ewzc861";
        public const string RenewAccountClick = "695icnz277";
        public const string LoginView = "247abga629";
        public const string LoginIntent = "874dfkk800";
        public const string LoginSuccess = "754jluk132";
        public const string LoginError = "880dbfl429";
        public const string Forgot = "189hdsv716";
        public const string Change = "118kjyu549";
        public const string Logout = "427fbfp977";
        public const string Fastest = "804muea535";
        public const string Country = "306gpnh806";
        public const string City = "306xioj946";
        public const string Category = "644iudl478";
        public const string Specific = "900ayii565";
        public const string Rated = "450biet543";
        public const string SettingsGeneral = "993pams190";
        public const string SettingsAutoConnect = "620ohxp396";
        public const string SettingsAdvanced = "620gaqa741";
        public const string Help = "315aswu967";
        public const string SettingsKillSwitch = "306joco705";
        public const string ChangeServer = "508itrl415";
        public const string RestartService = "145ogyv597";
        public const string RestrictedLocation = "249evnb169";
        public const string ExpiredPassword = "644obrh171";
        public const string ExpiredPasswordMail = "605nocy295";
        public const string UpdaterPopup = "440znru459";
        public const string SpecialOffer = "309hlby404";
        public const string ExpiredAccount = "145qxzi475";
        public const string NeverSubscribed = "557ybq249";
        public const string OnboardingCategory = "658yduk347";
        public const string Login = "674eurs178";
        public const string Password = "914grzw420";
        public const string LogoutCategory = "301wceb543";
        public const string ConnectingIntent = "541dkoh683";
        public const string Connecting = "942zqto489";
        public const string ConnectingSuccess = "317buja967";
        public const string ConnectingFailure = "719vfam827";
        public const string SnoozeIntent = "288haov868";
        public const string DisconnectIntent = "762ygdo993";
        public const string ConnectionDrop = "504jsig729";
        public const string ConnectionReset = "287adgk474";
        public const string SnoozeCancel = "639gyaw114";
        public const string SearchCategory = "260vodl410";
        public const string RateSpeed = "844fwug779";
        public const string Auto = "163vrmq128";
        public const string AutoWifisec = "402uxtp245";
        public const string Manual = "619rxyo309";
        public const string Recommended = "441kxnt416";
        public const string Direct = "222sknv355";
        public const string Empty = "984etjv650";
        public const string NonExistingServer = "316ikhq759";
        public const string Error = "350dqau143";
        public const string Timeout = "320jjxz509";
        public const string P2P = "123eszu744";
        public const string DoubleVPN = "691gjop449";
        public const string ObfuscatedServersServerGroup = "816xhaq465";
        public const string OnionOverVPN = "765bztr282";
        public const string StandardVPNServers = "561mlas798";
        public const string DedicatedIP = "737sosz949";
        public const string Favorites = "158cvol387";
        /// <summary>
        /// Codes do not share a fixed length; this one has nine characters where most have ten.
        /// GetNames does not check the format of any code, it only tests for an exact match.
        /// </summary>
        public const string SearchUI = "48hueq436";
        public const string On = "526jtwy176";
        public const string Off = "594ugyv895";
        public const string Later = "672xokt505";
        public const string Instantly = "936yxjz719";
        public const string AutoAfterSnooze = "791nwic138";
        public const string ConnectIntentCancel = "404qlbf123";
        public const string NotificationsCategory = "478npii220";
        public const string SnoozeShown = "975iybr409";
        public const string RecentJumpList = "870uioi332";
        public const string CommandLine = "463iyaj234";
        public const string QuickConnectJumpList = "239wwft840";
        public const string QuickConnectStatusBar = "929nvif186";
        public const string Header = "125rtee857";
        public const string Map = "773wdka255";
        public const string GroupList = "216hmsm380";
        public const string CountryList = "696uqpy157";
        public const string PopupSidebar = "860xpmg243";
        public const string RecentSidebar = "115pbqk883";
        public const string RecentTray = "243wqxq873";
        public const string QuickConnectTray = "624prbu841";
        public const string StatusBar = "431nwtg440";
        public const string Close = "832lzfu928";
        public const string SpecificLabel = "190fhky13";
        public const string ReconnectPopup = "681islk670";
        public const string PopupLabel = "858zohe858";
        public const string ReconnectTray = "260jefw497";
        public const string TrayLabel = "78gyod215";
        public const string TrayUI = "152oxwe93";
        public const string Search = "395wqlm918";
        public const string ConnectingTimeTrack = "937bten30";
        public const string Detected = "362daya71";
        public const string Ignore = "472fnbk321";
        public const string Ignored = "298pwqc476";
        public const string Closed = "951buwl533";
        public const string DismissNotification = "764zlxe249";
        public const string RemindMeLater = "242ftgq612";
        public const string Delivered = "649oyuy758";
        public const string FailedToShow = "922bcig347";
        public const string AutoConnect = "452xamh658";
        public const string WifisecConnect = "332kfig563";
        public const string ConnectionProtocol = "378shws637";
        public const string RemoveDns = "438jkgv977";
        public const string CybersecReconnect = "12xmow282";
        public const string Settings = "605meor309";
        public const string KillSwitchClick = "385fdwt211";
        public const string AdvancedSettingsClick = "328qrcx666";
        public const string MyAccountClick = "752fqan974";
        public const string GeneralClick = "421rsxi592";
        public const string BuildConfig = "523hbpd479";
        public const string CancelConnection = "223fckf73";
        public const string DisableLeakProtection = "561tzfe16";
        public const string EnableIPV6 = "385cnai878";
        public const string EnableLeakProtection = "997cfdn617";
        public const string DisableIPV6 = "767bhky245";
        public const string VpnConnect = "830nsjd40";
        public const string GetTechnologyConfiguration = "662lfmg139";
        public const string ServerPickup = "530fxbd34";
        /// <summary>
        /// GetNames returns names exactly as declared, underscores included, so looking up
        /// "667ggyg583" gives "Valsalia_Udp".
        /// </summary>
        public const string Valsalia_Udp = "667ggyg583";
        public const string Openvpn_Tcp_XorTcp = "277irtc658";
        public const string Openvpn_Udp_XorUdp = "474nnun385";
        public const string OpenVPN = "349gyxf418";
        public const string ValsaLia = "297jgjn134";
        public const string Wifisec = "471asck346";
        public const string Tcp = "109jxst414";
        public const string Udp = "907pyiw392";
        public const string Clicked = "730tqan362";
        public const string AutoConnectClick = "762fnny989";
        public const string CollectData = "739zmms421";
        public const string TrustWifiClick = "795alje630";
        public const string RemoveCurrentTrustedWifiSettingsClick = "188tkcf482";
        public const string RemoveAnyTrustedWifiSettingsClick = "707sofn867";
        public const string RemoteConfig = "375yspg502";
        public const string ValsaLiaEnabled = "595hwci991";
        public const string Remote = "364cdpd774";
        public const string Local = "625zkur853";
        public const string Default = "734dvhf624";
        public const string Cache = "669gav128";
        public const string AutoWifi = "117vqml458";
        public const string Disable = "242whtb422";
        public const string Cancel = "408gsvh874";
        public const string DisableAutoConnect = "476kpwa709";
        public const string UntrustedWifiConnect = "915tacr965";
        public const string Retry = "906crxh718";
        public const string DiscoverOtherAppsClick = "305oie538";
        public const string CrossPlatformPromoClicked = "109ato434";
        public const string EmailForDevicesSend = "957owa251";
        public const string Gplay = "564upv284";
        public const string AppStore = "165hpb555";
        public const string Chrome = "558hpp375";
        public const string Firefox = "889ial176";
        public const string DiscoverApps = "951gxz202";
        public const string GetLorbeRelCrossSell = "687lur147";
        public const string RalreRaClick = "428hmyb850";
        public const string EvriLixClick = "760tbzq285";
        public const string MelranexTeamsClick = "132oaiy232";
        public const string EmailForDevicesSendResult = "359ebu446";
        public const string SuccessLabel = "290cxz429";
        public const string RetryError = "186zfi950";
        public const string ConnectToFastest = "133fcd545";
        public const string CrossPlatformPromoShown = "469lir559";
        public const string ConnectingServerList = "359guc671";
        public const string DomainCom = "383ril820";
        public const string DomainMe = "109pum683";
        public const string DomainInfo = "781hqj248";
        public const string DomainXyz = "877ziv438";
        public const string DomainRun = "585war713";
        public const string DomainOnline = "488uxq856";
        public const string AutoWifiLabel = "468hou332";
        public const string AutoWifisecLabel = "663rom390";
        public const string RemoteConfigError = "177sxx876";
        public const string FeedbackPopup = "667jnv749";
        public const string FeedbackBugReport = "801vxy305";
        public const string Send = "625vgi294";
        public const string CancelLabel = "816cpo988";
        public const string WaitCancel = "546evx748";
        public const string ConnectionIssue = "932cbp118";
        public const string PaymentIssue = "171cos759";
        public const string GeneralIssue = "939cyi699";
        public const string StreamingIssue = "769fkc426";
        public const string LanguageChange = "980wnc989";
        public const string OnStartup = "317fhy913";
        /// <summary>
        /// Same rule: "585kwr654" maps back to "Settings_action", with the underscore and lowercase
        /// letter kept.
        /// </summary>
        public const string Settings_action = "585kwr654";
        public const string LanguageChangedEnglish = "962gsf597";
        public const string LanguageChangedSpanish = "648nzg893";
        public const string LanguageChangedFrench = "837snk910";
        public const string LanguageChangedGerman = "341nli967";
        public const string RestartAfterInstall = "352ifz568";
        public const string SeeWhatsNew = "763fym144";
        public const string RestartToInstall = "518qmn495";
        public const string UpdateNow = "269uvh500";
        /// <summary>
        /// This code and the next one share the prefix "521vzg5". Matching needs the whole string,
        /// so "521vzg555" gives "SettingsLabel", "521vzg564" gives "NotificationsLabel", and a
        /// partial input such as "521vzg5" matches neither and yields an empty string.
        /// </summary>
        public const string SettingsLabel = "521vzg555";
        public const string NotificationsLabel = "521vzg564";
        public const string Fail = "325goq658";
        public const string LeakProtection = "247mcp272";
        public const string ForceReapply = "810yeu872";
        public const string DeleteValsaliaAdapter = "586cox540";
        public const string WaitValsaliaAdapter = "524mxu903";
        public const string SplitTunnelingLabel = "950egp433";
        public const string SplitTunnelingCategory = "581jhv912";
        public const string SplitTunnelingApps = "227tag190";
        public const string SplitTunnelingTroubleshoot = "512llj477";
        public const string SplitTunnelingFailure = "768bhw155";
        public const string Add = "106vpj967";
        public const string Remove = "939gut800";
        public const string DisableAction = "832vqp937";
        public const string DisableLabel = "421kob779";
        public const string DisableCd = "912uxr733";
        public const string EnableAction = "649huk508";
        public const string EnableLabel = "475vyj631";
        public const string EnableCd = "179nev821";
        public const string OffCd = "128cfm446";
        public const string OnCd = "991lpu648";
        public const string SplitTunnelingsSettingsClick = "608qnb211";
        public const string NotAuthenticated = "227otj476";
        public const string FromRestrictedCountry = "162tix788";
        /// <summary>
        /// Every public field of this class must stay a string. The lookup casts each field's value
        /// to string, so a field of another type would throw InvalidCastException whenever a search
        /// reaches it before finding a match.
        /// </summary>
        public const string NotAuthenticatedAndFromRestrictedCountry = "300fla948";

        /// <summary>
        /// Reverse lookup from a code to the name of the constant that holds it. The result is
        /// always a non-null string: a field name on a match, otherwise an empty string. The search
        /// is a linear scan with reflection, so each call walks up to all of the fields above.
        /// </summary>
        public static string GetNames(string code)
        {
            // Null, empty and whitespace-only input return early with an empty string, so the
            // reflection scan runs only for codes that have some content. The same empty result
            // also means "not found", so callers cannot tell a blank input from an unknown code.
            if (string.IsNullOrWhiteSpace(code))
            {
                return string.Empty;
            }

            // GetFields with no arguments returns the public fields, and here these are all the
            // constants. It runs on every call and nothing is cached, so repeated lookups pay the
            // reflection cost each time. .NET does not promise any particular order for the
            // returned fields.
            var keyPropertyPairs = typeof(AnalyticsKeys).GetFields();

            // Stops at the first field whose value equals the code. If two fields ever held the
            // same code, the name returned would depend on the field order, which is not
            // guaranteed.
            foreach (var keyPropertyPair in keyPropertyPairs)
            {
                // GetValue takes null because every field is static; const fields are read as
                // their literal value. String == is an exact, case-sensitive ordinal comparison:
                // "709ihwk863" matches Tray, while "709IHWK863" or "709ihwk863 " with a trailing
                // space match nothing.
                if ((string)keyPropertyPair.GetValue(null) == code)
                {
                    // Returns the declared field name, such as "Tray" for "709ihwk863", not the
                    // code.
                    return keyPropertyPair.Name;
                }
            }

            // Reached when no field value equals the code, for example "000aaaa000". The result is
            // the same empty string as for blank input.
            return string.Empty;
        }
    }
}
