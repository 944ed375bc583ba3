/*
 * Converts between the wrapper enums and the Bridalia ones. AnalyticsResultHelper turns raw
 * unsigned result codes into wrapper result enums, and CastHelpers turns wrapper input enums into
 * their Bridalia counterparts. Every conversion is total: a code or member with no match gets a
 * fixed fallback (Unknown, None, App or Info) instead of throwing. Matching is by member rather
 * than by number, because the two sides number their members differently.
 */
using System;
using FendaTo.BridaLia.Enums;

namespace FendaTo.BridaLia.Internal
{
    internal static class AnalyticsResultHelper
    {
        /// <summary>
        /// Enum.IsDefined tests the exact value after the cast to int. For example, 13 gives
        /// CommandHandlerError, 104 gives DebugModeForcedResponse, and 6, which is not declared,
        /// gives Unknown.
        /// </summary>
        public static BridaLiaAnalyticsResult ParseResult(uint libResponse) =>
            Enum.IsDefined(typeof(BridaLiaAnalyticsResult), (int)libResponse)
                ? (BridaLiaAnalyticsResult)(int)libResponse
                : BridaLiaAnalyticsResult.Unknown;

        /// <summary>
        /// Only 0 (Sent) and 1 (SendingDisabled) pass through; for example, 2 becomes Unknown.
        /// </summary>
        public static BridaLiaAnalyticsInitResult ParseInitResult(uint libResponse) =>
            Enum.IsDefined(typeof(BridaLiaAnalyticsInitResult), (int)libResponse)
                ? (BridaLiaAnalyticsInitResult)(int)libResponse
                : BridaLiaAnalyticsInitResult.Unknown;

        /// <summary>
        /// 0x10 (16) gives QueueIsFull and 0x11 gives TracerIsDisabled, while an undeclared code
        /// such as 1 gives Unknown.
        /// </summary>
        public static FlushChangesResult ParseFlushChangesResult(uint libResponse) =>
            Enum.IsDefined(typeof(FlushChangesResult), (int)libResponse)
                ? (FlushChangesResult)(int)libResponse
                : FlushChangesResult.Unknown;
    }

    /// <summary>
    /// Each method is a switch expression whose discard arm catches the members appended for
    /// callers and any undeclared numeric value, so no input throws.
    /// </summary>
    internal static class CastHelpers
    {
        /// <summary>
        /// Only User, and USER which shares its value 1, map to the Bridalia User; Auto, Login,
        /// Manual and every other trigger count as App.
        /// </summary>
        internal static BridaliaEventTrigger CastEventTrigger(EventTrigger eventTrigger) =>
            eventTrigger switch
            {
                EventTrigger.User => BridaliaEventTrigger.BridaliaEventTriggerUser,
                _ => BridaliaEventTrigger.BridaliaEventTriggerApp
            };

        /// <summary>
        /// UDP is an alias of Udp and so maps to Udp, but OPENVPN_UDP, OPENVPN_TCP, WIREGUARD and
        /// the other appended members become None.
        /// </summary>
        internal static BridaliaVpnConnectionProtocol CastProtocol(Protocol protocol) =>
            protocol switch
            {
                Protocol.None => BridaliaVpnConnectionProtocol.BridaliaVpnConnectionProtocolNone,
                Protocol.Recommended => BridaliaVpnConnectionProtocol.BridaliaVpnConnectionProtocolRecommended,
                Protocol.Tcp => BridaliaVpnConnectionProtocol.BridaliaVpnConnectionProtocolTcp,
                Protocol.Udp => BridaliaVpnConnectionProtocol.BridaliaVpnConnectionProtocolUdp,
                _ => BridaliaVpnConnectionProtocol.BridaliaVpnConnectionProtocolNone,
            };

        /// <summary>
        /// Matches by name because the numbers are shifted by one; the wrapper's True is 2, which
        /// would be the Bridalia False.
        /// </summary>
        internal static BridaliaOptBool CastOptionalBool(OptionalBool optionalBool) =>
            optionalBool switch
            {
                OptionalBool.None => BridaliaOptBool.BridaliaOptBoolNone,
                OptionalBool.False => BridaliaOptBool.BridaliaOptBoolFalse,
                OptionalBool.True => BridaliaOptBool.BridaliaOptBoolTrue,
                _ => BridaliaOptBool.BridaliaOptBoolNone
            };

        /// <summary>
        /// CachedServerList becomes LocallyCachedServerList, while Api, RandomFromCity, Recents and
        /// UNDEFINED fall to None.
        /// </summary>
        internal static BridaliaServerListSource CastServerListSource(ServerListSource serverListSource) =>
            serverListSource switch
            {
                ServerListSource.None => BridaliaServerListSource.BridaliaServerListSourceNone,
                ServerListSource.CachedServerList => BridaliaServerListSource.BridaliaServerListSourceLocallyCachedServerList,
                ServerListSource.RecommendedByApi => BridaliaServerListSource.BridaliaServerListSourceRecommendedByApi,
                _ => BridaliaServerListSource.BridaliaServerListSourceNone
            };

        /// <summary>
        /// The eleven mirrored rules map one-to-one, for example SpecificServer (7) to
        /// SpecificServer (6); Selected and UNDEFINED fall to None.
        /// </summary>
        internal static BridaliaServerSelectionRule CastServerSelectionRule(ServerSelectionRule serverSelectionRule) =>
            serverSelectionRule switch
            {
                ServerSelectionRule.None => BridaliaServerSelectionRule.BridaliaServerSelectionRuleNone,
                ServerSelectionRule.City => BridaliaServerSelectionRule.BridaliaServerSelectionRuleCity,
                ServerSelectionRule.Country => BridaliaServerSelectionRule.BridaliaServerSelectionRuleCountry,
                ServerSelectionRule.Recommended => BridaliaServerSelectionRule.BridaliaServerSelectionRuleRecommended,
                ServerSelectionRule.Region => BridaliaServerSelectionRule.BridaliaServerSelectionRuleRegion,
                ServerSelectionRule.SpecialtyServer => BridaliaServerSelectionRule.BridaliaServerSelectionRuleSpecialtyServer,
                ServerSelectionRule.SpecialtyServerWithCountry => BridaliaServerSelectionRule.BridaliaServerSelectionRuleSpecialtyServerWithCountry,
                ServerSelectionRule.SpecialtyServerWithRegion => BridaliaServerSelectionRule.BridaliaServerSelectionRuleSpecialtyServerWithRegion,
                ServerSelectionRule.SpecialtyServerWithSpecificServer => BridaliaServerSelectionRule.BridaliaServerSelectionRuleSpecialtyServerWithSpecificServer,
                ServerSelectionRule.SpecificServer => BridaliaServerSelectionRule.BridaliaServerSelectionRuleSpecificServer,
                ServerSelectionRule.SpecificServerInACountry => BridaliaServerSelectionRule.BridaliaServerSelectionRuleSpecificServerInACountry,
                _ => BridaliaServerSelectionRule.BridaliaServerSelectionRuleNone,
            };

        /// <summary>
        /// ValsaLia maps to the native Valsalia member; unknown values become None.
        /// </summary>
        internal static BridaliaVpnConnectionTechnology CastConnectionTechnology(Technology technology) =>
            technology switch
            {
                Technology.None => BridaliaVpnConnectionTechnology.BridaliaVpnConnectionTechnologyNone,
                Technology.ValsaLia => BridaliaVpnConnectionTechnology.BridaliaVpnConnectionTechnologyValsalia,
                Technology.Ikev2 => BridaliaVpnConnectionTechnology.BridaliaVpnConnectionTechnologyIkev2,
                Technology.Openvpn => BridaliaVpnConnectionTechnology.BridaliaVpnConnectionTechnologyOpenvpn,
                Technology.Recommended => BridaliaVpnConnectionTechnology.BridaliaVpnConnectionTechnologyRecommended,
                Technology.Skylark => BridaliaVpnConnectionTechnology.BridaliaVpnConnectionTechnologySkylark,
                _ => BridaliaVpnConnectionTechnology.BridaliaVpnConnectionTechnologyNone,
            };

        /// <summary>
        /// The seven mirrored triggers map one-to-one. Appended members such as AutoConnect, Manual
        /// or Snooze become None, not a retry or auto-connect value.
        /// </summary>
        internal static BridaliaVpnConnectionTrigger CastConnectionTrigger(ConnectionTrigger connectionTrigger) =>
            connectionTrigger switch
            {
                ConnectionTrigger.None => BridaliaVpnConnectionTrigger.BridaliaVpnConnectionTriggerNone,
                ConnectionTrigger.AfterSnooze => BridaliaVpnConnectionTrigger.BridaliaVpnConnectionTriggerAfterSnooze,
                ConnectionTrigger.AutoConnectUserSetting => BridaliaVpnConnectionTrigger.BridaliaVpnConnectionTriggerAutoConnectUserSetting,
                ConnectionTrigger.Retry => BridaliaVpnConnectionTrigger.BridaliaVpnConnectionTriggerRetry,
                ConnectionTrigger.KeepAlive => BridaliaVpnConnectionTrigger.BridaliaVpnConnectionTriggerKeepAlive,
                ConnectionTrigger.AfterMeshnetDisconnected => BridaliaVpnConnectionTrigger.BridaliaVpnConnectionTriggerAfterMeshnetDisconnected,
                ConnectionTrigger.RetryAfterNoNet => BridaliaVpnConnectionTrigger.BridaliaVpnConnectionTriggerRetryAfterNoNet,
                _ => BridaliaVpnConnectionTrigger.BridaliaVpnConnectionTriggerNone,
            };

        /// <summary>
        /// Warning (5) has no Bridalia level, so it becomes Info, as does any undeclared value,
        /// rather than Error.
        /// </summary>
        internal static BridaliaLogLevel CastLogLevel(LogLevel logLevel) =>
            logLevel switch
            {
                LogLevel.Info => BridaliaLogLevel.BridaliaLogLevelInfo,
                LogLevel.Debug => BridaliaLogLevel.BridaliaLogLevelDebug,
                LogLevel.Error => BridaliaLogLevel.BridaliaLogLevelError,
                LogLevel.Critical => BridaliaLogLevel.BridaliaLogLevelCritical,
                _ => BridaliaLogLevel.BridaliaLogLevelInfo
            };
    }
}
