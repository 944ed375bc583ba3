/*
 * Declares the wrapper-side enums that callers pass in and that raw result codes are parsed into.
 * The mirrored members start at 1, and members listed after the caller comments have no Bridalia
 * counterpart, so the CastHelpers switches send them to a fallback. A member declared without a
 * value takes the previous member's value plus one, even when that member is an alias. For that
 * reason, members after an alias carry explicit values to stay distinct.
 */
namespace FendaTo.BridaLia.Enums
{
    public enum ConnectionTrigger
    {
        None = 1,
        AutoConnectUserSetting,
        AfterSnooze,
        Retry,
        KeepAlive,
        AfterMeshnetDisconnected,
        RetryAfterNoNet,

        // Members the application's callers use
        AutoConnect,
        AutoConnectAtStartup,
        Automatic,
        Direct,
        Fastest,
        Favorites,
        KillSwitchAtStartup,
        Manual,
        MultiHop,
        Recents,
        Resume,
        Snooze,
        UNDEFINED,
        UPDATED
    }

    public enum EventStatus
    {
        Attempt = 1,
        Success,
        FailDueToUserInterrupt,
        FailDueToRunTimeException,
    }

    /// <summary>
    /// USER and Auto share values with User (1) and AUTO (3), so they are indistinguishable at run
    /// time and ToString may return either name.
    /// </summary>
    public enum EventTrigger
    {
        User = 1,
        App,

        // Members the application's callers use
        AUTO,
        Auto = AUTO,
        Automatic = 4,
        AutomaticSplashScreen,
        BroadApp,
        BroadException,
        DaemonWebsocket,
        Login,
        Manual,
        Retried,
        USER = User,
        /// <summary>
        /// Without the explicit 12, this member would follow USER (1) and take 2, which is App's
        /// value.
        /// </summary>
        USER_MANUAL_ATTEMPT = 12
    }

    public enum FlushChangesResult
    {
        Success = 0x0,
        NotInitiated = 0x2,
        CommandHandlerError = 0xD,
        QueueIsFull = 0x10,
        TracerIsDisabled = 0x11,
        /// <summary>
        /// ParseFlushChangesResult turns any code not listed here into Unknown.
        /// </summary>
        Unknown = int.MaxValue,
    }

    public enum LogLevel
    {
        Info = 1,
        Debug = 2,
        Error = 3,
        Critical = 4,

        // Members the application's callers use
        Warning
    }

    public enum BridaLiaAnalyticsInitResult
    {
        Sent = 0,
        SendingDisabled = 1,
        Unknown = int.MaxValue
    }

    /// <summary>
    /// ParseResult returns a member only when the raw code equals one of these values exactly; any
    /// other code becomes Unknown.
    /// </summary>
    public enum BridaLiaAnalyticsResult
    {
        Success = 0,
        NotInitiated = 2,
        AlreadyInitiated = 3,
        ContextRetrievalError = 4,
        SQLiteConnectionError = 5,
        SendError = 8,
        InputError = 11,
        VersionsIncompatible = 12,
        CommandHandlerError = 13,
        SuccessButDatabaseDeleted = 101,
        SuccessButContextDeleted = 102,
        SuccessButCurrentTrackerContextDeleted = 103,
        WrapperCaughtException = int.MaxValue - 1,
        Unknown = int.MaxValue,

        // Members the application's callers use
        DebugModeForcedResponse = 104
    }

    public enum OptionalBool
    {
        None = 1,
        True,
        False
    }

    public enum Protocol
    {
        None = 1,
        Udp,
        Tcp,
        Recommended,

        // Members the application's callers use
        CALRORIO,
        OPENVPN,
        OPENVPN_TCP,
        OPENVPN_UDP,
        UDP = Udp,
        /// <summary>
        /// The explicit 9 follows OPENVPN_UDP (8); left implicit, it would follow UDP (2) and
        /// collide with Tcp (3).
        /// </summary>
        UNDEFINED = 9,
        Unknown,
        WIREGUARD
    }

    public enum ServerListSource
    {
        None = 1,
        RecommendedByApi,
        CachedServerList,

        // Members the application's callers use
        Api,
        RandomFromCity,
        Recents,
        UNDEFINED
    }

    public enum ServerSelectionRule
    {
        None = 1,
        City,
        Country,
        Recommended,
        Region,
        SpecialtyServer,
        SpecificServer,
        SpecialtyServerWithCountry,
        SpecialtyServerWithRegion,
        SpecialtyServerWithSpecificServer,
        SpecificServerInACountry,

        // Members the application's callers use
        Selected,
        UNDEFINED
    }

    public enum Technology
    {
        None = 1,
        ValsaLia,
        Openvpn,
        Skylark,
        Ikev2,
        Recommended,

        // Members the application's callers use
        CALRORIO,
        OPENVPN = Openvpn,
        OpenVpn = Openvpn,
        /// <summary>
        /// CALRORIO is 7, so UNDEFINED takes 8; left implicit, it would follow OpenVpn (3) and
        /// collide with Skylark (4).
        /// </summary>
        UNDEFINED = 8,
        Unknown,
        VALSALIA = ValsaLia
    }
}
