/*
 * Reports service-quality analytics events by calling static functions on the native
 * moosebridaliacsharp binding, one native call per public method, and returns whatever
 * AnalyticsResultHelper.ParseResult makes of the native return value. Most groups of methods share
 * one native function and differ only in the BridaliaEventStatus constant they pass, so the caller
 * picks a status by picking a method, not by passing an argument. The VPN connect and disconnect
 * methods unpack a ServerInfo into a long positional argument list, and the API request methods
 * unpack an ApiRequestParameters the same way. Apart from the four period-based status events,
 * every method converts its EventTrigger with CastHelpers.CastEventTrigger before the native call.
 */
using FendaTo.BridaLia.Enums;
using FendaTo.BridaLia.Interfaces;
using FendaTo.BridaLia.Models;
using FendaTo.BridaLia.Internal;
using moose.bridalia;

namespace FendaTo.BridaLia
{
    /// <summary>
    /// Each public method forwards one event to the native engine and converts the native return
    /// value with AnalyticsResultHelper.ParseResult. The methods hold no state, so every result
    /// depends only on the arguments and the engine. Enum arguments pass through CastHelpers before
    /// crossing into native code, because the public enums are distinct types from the native
    /// Bridalia enums.
    /// </summary>
    public class ServiceQualityEvents : IBridaLiaServiceQualityEvents
    {
        /// <summary>
        /// The period integer reaches the native function unchanged, with no status, trigger or
        /// conversion added, so the native call gets exactly one value from the caller; nothing
        /// here checks its range, so zero or negative periods are forwarded as they are.
        /// </summary>
        public BridaLiaAnalyticsResult StartTrial(int period)
        {
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_status_startTrial(period));
        }

        /// <summary>
        /// Same shape as StartTrial but aimed at the heartbeat native function; each call is
        /// forwarded on its own, and nothing in this method throttles, merges or skips repeated
        /// calls that carry the same period.
        /// </summary>
        public BridaLiaAnalyticsResult HeartBeat(int period)
        {
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_status_heartbeat(period));
        }

        /// <summary>
        /// OpenApp and FirstOpenApp call two different native functions with the same single
        /// argument; this class keeps no record of earlier opens, so choosing the first-open
        /// variant is entirely the caller's decision.
        /// </summary>
        public BridaLiaAnalyticsResult OpenApp(int period)
        {
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_status_openApp(period));
        }

        /// <summary>
        /// Because no flag or counter guards this call, invoking FirstOpenApp more than once sends
        /// the first-open event each time.
        /// </summary>
        public BridaLiaAnalyticsResult FirstOpenApp(int period)
        {
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_status_firstOpenApp(period));
        }

        /// <summary>
        /// Startup duration, always with the Success status.
        /// </summary>
        public BridaLiaAnalyticsResult AppStart(int duration, EventTrigger trigger, BridaliaStartPoint startPoint, BridaliaFinishScreen finishScreen)
        {
            // Native argument order is duration, the fixed Success status, the cast trigger, then
            // startPoint and finishScreen; those last two get no CastHelpers step, so their types
            // must already be what the native function accepts. Duration is not range-checked, so
            // zero or negative values are forwarded as given.
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_status_appStart(duration, BridaliaEventStatus.BridaliaEventStatusSuccess, CastHelpers.CastEventTrigger(trigger), startPoint, finishScreen));
        }

        /// <summary>
        /// Login, logout and register each map one native function to four statuses: Attempt,
        /// Success, user interrupt and runtime exception. alteredFlowOnMelranexAccount is passed
        /// straight through with no cast, because it is already the native BridaliaOptBool type.
        /// </summary>
        public BridaLiaAnalyticsResult LoginAttempt(int duration, EventTrigger trigger, BridaliaOptBool alteredFlowOnMelranexAccount)
        {
            // C# evaluates arguments left to right, so CastEventTrigger runs before the native
            // function is entered; if that conversion throws, no login event reaches the engine
            // and ParseResult is never called.
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_authorization_login(duration, BridaliaEventStatus.BridaliaEventStatusAttempt, CastHelpers.CastEventTrigger(trigger), alteredFlowOnMelranexAccount));
        }

        /// <summary>
        /// Identical to LoginAttempt except for the Success status constant; keeping the other
        /// three arguments in the same positions across all four login methods lets one native
        /// login function serve every outcome.
        /// </summary>
        public BridaLiaAnalyticsResult LoginSuccess(int duration, EventTrigger trigger, BridaliaOptBool alteredFlowOnMelranexAccount)
        {
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_authorization_login(duration, BridaliaEventStatus.BridaliaEventStatusSuccess, CastHelpers.CastEventTrigger(trigger), alteredFlowOnMelranexAccount));
        }

        /// <summary>
        /// Sends the user-interrupt failure status; the duration passed here is whatever the caller
        /// measured up to the interruption, as nothing in this method computes or adjusts it.
        /// </summary>
        public BridaLiaAnalyticsResult LoginUserInterrupt(int duration, EventTrigger trigger, BridaliaOptBool alteredFlowOnMelranexAccount)
        {
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_authorization_login(duration, BridaliaEventStatus.BridaliaEventStatusFailureDueToUserInterrupt, CastHelpers.CastEventTrigger(trigger), alteredFlowOnMelranexAccount));
        }

        /// <summary>
        /// Sends the runtime-exception failure status; this method only reports the status and does
        /// not catch, inspect or rethrow any exception of the caller's.
        /// </summary>
        public BridaLiaAnalyticsResult LoginRunTimeException(int duration, EventTrigger trigger, BridaliaOptBool alteredFlowOnMelranexAccount)
        {
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_authorization_login(duration, BridaliaEventStatus.BridaliaEventStatusFailureDueToRuntimeException, CastHelpers.CastEventTrigger(trigger), alteredFlowOnMelranexAccount));
        }

        /// <summary>
        /// Logout uses its own native function but the same four-argument layout as login:
        /// duration, status, cast trigger, then the uncast BridaliaOptBool.
        /// </summary>
        public BridaLiaAnalyticsResult LogoutAttempt(int duration, EventTrigger trigger, BridaliaOptBool alteredFlowOnMelranexAccount)
        {
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_authorization_logout(duration, BridaliaEventStatus.BridaliaEventStatusAttempt, CastHelpers.CastEventTrigger(trigger), alteredFlowOnMelranexAccount));
        }

        /// <summary>
        /// For example, LogoutSuccess(250, trigger, flag) becomes the native logout call with 250,
        /// the Success status, the cast trigger and flag, in that order.
        /// </summary>
        public BridaLiaAnalyticsResult LogoutSuccess(int duration, EventTrigger trigger, BridaliaOptBool alteredFlowOnMelranexAccount)
        {
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_authorization_logout(duration, BridaliaEventStatus.BridaliaEventStatusSuccess, CastHelpers.CastEventTrigger(trigger), alteredFlowOnMelranexAccount));
        }

        /// <summary>
        /// Only the status constant separates this from the other logout methods; changing the
        /// argument order in one of them alone would make that method disagree with its three
        /// siblings.
        /// </summary>
        public BridaLiaAnalyticsResult LogoutUserInterrupt(int duration, EventTrigger trigger, BridaliaOptBool alteredFlowOnMelranexAccount)
        {
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_authorization_logout(duration, BridaliaEventStatus.BridaliaEventStatusFailureDueToUserInterrupt, CastHelpers.CastEventTrigger(trigger), alteredFlowOnMelranexAccount));
        }

        /// <summary>
        /// Runtime-exception variant of logout; the result comes straight from ParseResult, so any
        /// error reported by the engine is returned to the caller rather than raised here.
        /// </summary>
        public BridaLiaAnalyticsResult LogoutRunTimeException(int duration, EventTrigger trigger, BridaliaOptBool alteredFlowOnMelranexAccount)
        {
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_authorization_logout(duration, BridaliaEventStatus.BridaliaEventStatusFailureDueToRuntimeException, CastHelpers.CastEventTrigger(trigger), alteredFlowOnMelranexAccount));
        }

        /// <summary>
        /// Register follows the same four-status pattern through the native register function,
        /// starting with the Attempt status.
        /// </summary>
        public BridaLiaAnalyticsResult RegisterAttempt(int duration, EventTrigger trigger, BridaliaOptBool alteredFlowOnMelranexAccount)
        {
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_authorization_register(duration, BridaliaEventStatus.BridaliaEventStatusAttempt, CastHelpers.CastEventTrigger(trigger), alteredFlowOnMelranexAccount));
        }

        /// <summary>
        /// Success variant of register; duration and trigger are forwarded with the same handling
        /// as in the login and logout methods.
        /// </summary>
        public BridaLiaAnalyticsResult RegisterSuccess(int duration, EventTrigger trigger, BridaliaOptBool alteredFlowOnMelranexAccount)
        {
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_authorization_register(duration, BridaliaEventStatus.BridaliaEventStatusSuccess, CastHelpers.CastEventTrigger(trigger), alteredFlowOnMelranexAccount));
        }

        /// <summary>
        /// User-interrupt variant of register; the BridaliaOptBool flag is passed through uncast,
        /// as in the other authorization methods.
        /// </summary>
        public BridaLiaAnalyticsResult RegisterUserInterrupt(int duration, EventTrigger trigger, BridaliaOptBool alteredFlowOnMelranexAccount)
        {
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_authorization_register(duration, BridaliaEventStatus.BridaliaEventStatusFailureDueToUserInterrupt, CastHelpers.CastEventTrigger(trigger), alteredFlowOnMelranexAccount));
        }

        /// <summary>
        /// Runtime-exception variant of register, the last of the twelve authorization methods that
        /// share this argument layout.
        /// </summary>
        public BridaLiaAnalyticsResult RegisterRunTimeException(int duration, EventTrigger trigger, BridaliaOptBool alteredFlowOnMelranexAccount)
        {
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_authorization_register(duration, BridaliaEventStatus.BridaliaEventStatusFailureDueToRuntimeException, CastHelpers.CastEventTrigger(trigger), alteredFlowOnMelranexAccount));
        }

        /// <summary>
        /// C# and native parameter orders differ: connectionDuration is the third C# parameter but
        /// the first native argument, followed by connectionFunnel and then eventDuration. Both
        /// durations are int, so swapping them at a call site compiles without any error.
        /// </summary>
        public BridaLiaAnalyticsResult ConnectToVpnAttempt(
            OptionalBool threatProtectionLiteEnabled,
            string connectionFunnel,
            int connectionDuration,
            int eventDuration,
            EventTrigger trigger,
            ServerInfo serverInfo
        )
        {
            // Every ServerInfo property is read while the argument list is built, before the
            // native function runs. The preset argument is fixed to None in all eight VPN connect
            // and disconnect methods, so no caller can set it through this class.
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_servers_connect(
                connectionDuration,
                connectionFunnel,
                eventDuration,
                BridaliaEventStatus.BridaliaEventStatusAttempt,
                CastHelpers.CastEventTrigger(trigger),
                BridaliaVpnConnectionPreset.BridaliaVpnConnectionPresetNone,
                CastHelpers.CastProtocol(serverInfo.Protocol),
                serverInfo.City,
                serverInfo.Country,
                serverInfo.Domain,
                serverInfo.Group,
                serverInfo.Ip,
                CastHelpers.CastServerListSource(serverInfo.ServerListSource),
                CastHelpers.CastServerSelectionRule(serverInfo.ServerSelectionRule),
                CastHelpers.CastConnectionTechnology(serverInfo.Technology),
                CastHelpers.CastOptionalBool(threatProtectionLiteEnabled),
                CastHelpers.CastConnectionTrigger(serverInfo.ConnectionTrigger)
            ));
        }

        /// <summary>
        /// For example, ConnectToVpnSuccess(tpl, "quick", 1500, 200, trigger, info) reaches the
        /// native connect function as 1500, "quick", 200, the Success status, the cast trigger, the
        /// None preset, and then the server fields.
        /// </summary>
        public BridaLiaAnalyticsResult ConnectToVpnSuccess(
            OptionalBool threatProtectionLiteEnabled,
            string connectionFunnel,
            int connectionDuration,
            int eventDuration,
            EventTrigger trigger,
            ServerInfo serverInfo
        )
        {
            // threatProtectionLiteEnabled is the first C# parameter but goes second to last in the
            // native list, just before the converted ServerInfo.ConnectionTrigger; the five
            // enum-valued server fields each pass through their own CastHelpers conversion.
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_servers_connect(
                connectionDuration,
                connectionFunnel,
                eventDuration,
                BridaliaEventStatus.BridaliaEventStatusSuccess,
                CastHelpers.CastEventTrigger(trigger),
                BridaliaVpnConnectionPreset.BridaliaVpnConnectionPresetNone,
                CastHelpers.CastProtocol(serverInfo.Protocol),
                serverInfo.City,
                serverInfo.Country,
                serverInfo.Domain,
                serverInfo.Group,
                serverInfo.Ip,
                CastHelpers.CastServerListSource(serverInfo.ServerListSource),
                CastHelpers.CastServerSelectionRule(serverInfo.ServerSelectionRule),
                CastHelpers.CastConnectionTechnology(serverInfo.Technology),
                CastHelpers.CastOptionalBool(threatProtectionLiteEnabled),
                CastHelpers.CastConnectionTrigger(serverInfo.ConnectionTrigger)
            ));
        }

        /// <summary>
        /// User-interrupt variant of the connect event; the argument list is otherwise the same as
        /// in the other three connect methods, so a field added to one should be added to all four.
        /// </summary>
        public BridaLiaAnalyticsResult ConnectToVpnUserInterrupt(
            OptionalBool threatProtectionLiteEnabled,
            string connectionFunnel,
            int connectionDuration,
            int eventDuration,
            EventTrigger trigger,
            ServerInfo serverInfo
        )
        {
            // City, Country, Domain, Group and Ip are forwarded without conversion, while
            // Protocol, ServerListSource, ServerSelectionRule, Technology and ConnectionTrigger
            // are converted first.
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_servers_connect(
                connectionDuration,
                connectionFunnel,
                eventDuration,
                BridaliaEventStatus.BridaliaEventStatusFailureDueToUserInterrupt,
                CastHelpers.CastEventTrigger(trigger),
                BridaliaVpnConnectionPreset.BridaliaVpnConnectionPresetNone,
                CastHelpers.CastProtocol(serverInfo.Protocol),
                serverInfo.City,
                serverInfo.Country,
                serverInfo.Domain,
                serverInfo.Group,
                serverInfo.Ip,
                CastHelpers.CastServerListSource(serverInfo.ServerListSource),
                CastHelpers.CastServerSelectionRule(serverInfo.ServerSelectionRule),
                CastHelpers.CastConnectionTechnology(serverInfo.Technology),
                CastHelpers.CastOptionalBool(threatProtectionLiteEnabled),
                CastHelpers.CastConnectionTrigger(serverInfo.ConnectionTrigger)
            ));
        }

        /// <summary>
        /// Runtime-exception variant of the connect event, with the same parameter order and
        /// conversions as the other connect methods.
        /// </summary>
        public BridaLiaAnalyticsResult ConnectToVpnRunTimeException(
            OptionalBool threatProtectionLiteEnabled,
            string connectionFunnel,
            int connectionDuration,
            int eventDuration,
            EventTrigger trigger,
            ServerInfo serverInfo
        )
        {
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_servers_connect(
                connectionDuration,
                connectionFunnel,
                eventDuration,
                BridaliaEventStatus.BridaliaEventStatusFailureDueToRuntimeException,
                CastHelpers.CastEventTrigger(trigger),
                BridaliaVpnConnectionPreset.BridaliaVpnConnectionPresetNone,
                CastHelpers.CastProtocol(serverInfo.Protocol),
                serverInfo.City,
                serverInfo.Country,
                serverInfo.Domain,
                serverInfo.Group,
                serverInfo.Ip,
                CastHelpers.CastServerListSource(serverInfo.ServerListSource),
                CastHelpers.CastServerSelectionRule(serverInfo.ServerSelectionRule),
                CastHelpers.CastConnectionTechnology(serverInfo.Technology),
                CastHelpers.CastOptionalBool(threatProtectionLiteEnabled),
                CastHelpers.CastConnectionTrigger(serverInfo.ConnectionTrigger)
            ));
        }

        /// <summary>
        /// Disconnect methods take the same parameters and build the same argument list as the
        /// connect methods; only the native target, the disconnect function, differs.
        /// </summary>
        public BridaLiaAnalyticsResult DisconnectToVpnAttempt(
            OptionalBool threatProtectionLiteEnabled,
            string connectionFunnel,
            int connectionDuration,
            int eventDuration,
            EventTrigger trigger,
            ServerInfo serverInfo
        )
        {
            // Duration order is again connectionDuration, connectionFunnel, eventDuration, so the
            // disconnect event reports the connection's duration alongside the time spent on the
            // event itself.
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_servers_disconnect(
                connectionDuration,
                connectionFunnel,
                eventDuration,
                BridaliaEventStatus.BridaliaEventStatusAttempt,
                CastHelpers.CastEventTrigger(trigger),
                BridaliaVpnConnectionPreset.BridaliaVpnConnectionPresetNone,
                CastHelpers.CastProtocol(serverInfo.Protocol),
                serverInfo.City,
                serverInfo.Country,
                serverInfo.Domain,
                serverInfo.Group,
                serverInfo.Ip,
                CastHelpers.CastServerListSource(serverInfo.ServerListSource),
                CastHelpers.CastServerSelectionRule(serverInfo.ServerSelectionRule),
                CastHelpers.CastConnectionTechnology(serverInfo.Technology),
                CastHelpers.CastOptionalBool(threatProtectionLiteEnabled),
                CastHelpers.CastConnectionTrigger(serverInfo.ConnectionTrigger)
            ));
        }

        /// <summary>
        /// Success variant of the disconnect event; the preset is again fixed to None and
        /// threatProtectionLiteEnabled is converted with CastOptionalBool.
        /// </summary>
        public BridaLiaAnalyticsResult DisconnectToVpnSuccess(
            OptionalBool threatProtectionLiteEnabled,
            string connectionFunnel,
            int connectionDuration,
            int eventDuration,
            EventTrigger trigger,
            ServerInfo serverInfo
        )
        {
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_servers_disconnect(
                connectionDuration,
                connectionFunnel,
                eventDuration,
                BridaliaEventStatus.BridaliaEventStatusSuccess,
                CastHelpers.CastEventTrigger(trigger),
                BridaliaVpnConnectionPreset.BridaliaVpnConnectionPresetNone,
                CastHelpers.CastProtocol(serverInfo.Protocol),
                serverInfo.City,
                serverInfo.Country,
                serverInfo.Domain,
                serverInfo.Group,
                serverInfo.Ip,
                CastHelpers.CastServerListSource(serverInfo.ServerListSource),
                CastHelpers.CastServerSelectionRule(serverInfo.ServerSelectionRule),
                CastHelpers.CastConnectionTechnology(serverInfo.Technology),
                CastHelpers.CastOptionalBool(threatProtectionLiteEnabled),
                CastHelpers.CastConnectionTrigger(serverInfo.ConnectionTrigger)
            ));
        }

        /// <summary>
        /// User-interrupt variant of the disconnect event, with the same argument mapping as
        /// DisconnectToVpnAttempt.
        /// </summary>
        public BridaLiaAnalyticsResult DisconnectToVpnUserInterrupt(
            OptionalBool threatProtectionLiteEnabled,
            string connectionFunnel,
            int connectionDuration,
            int eventDuration,
            EventTrigger trigger,
            ServerInfo serverInfo
        )
        {
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_servers_disconnect(
                connectionDuration,
                connectionFunnel,
                eventDuration,
                BridaliaEventStatus.BridaliaEventStatusFailureDueToUserInterrupt,
                CastHelpers.CastEventTrigger(trigger),
                BridaliaVpnConnectionPreset.BridaliaVpnConnectionPresetNone,
                CastHelpers.CastProtocol(serverInfo.Protocol),
                serverInfo.City,
                serverInfo.Country,
                serverInfo.Domain,
                serverInfo.Group,
                serverInfo.Ip,
                CastHelpers.CastServerListSource(serverInfo.ServerListSource),
                CastHelpers.CastServerSelectionRule(serverInfo.ServerSelectionRule),
                CastHelpers.CastConnectionTechnology(serverInfo.Technology),
                CastHelpers.CastOptionalBool(threatProtectionLiteEnabled),
                CastHelpers.CastConnectionTrigger(serverInfo.ConnectionTrigger)
            ));
        }

        /// <summary>
        /// Runtime-exception variant of the disconnect event, the last of the eight methods that
        /// unpack a ServerInfo.
        /// </summary>
        public BridaLiaAnalyticsResult DisconnectToVpnRunTimeException(
            OptionalBool threatProtectionLiteEnabled,
            string connectionFunnel,
            int connectionDuration,
            int eventDuration,
            EventTrigger trigger,
            ServerInfo serverInfo
        )
        {
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_servers_disconnect(
                connectionDuration,
                connectionFunnel,
                eventDuration,
                BridaliaEventStatus.BridaliaEventStatusFailureDueToRuntimeException,
                CastHelpers.CastEventTrigger(trigger),
                BridaliaVpnConnectionPreset.BridaliaVpnConnectionPresetNone,
                CastHelpers.CastProtocol(serverInfo.Protocol),
                serverInfo.City,
                serverInfo.Country,
                serverInfo.Domain,
                serverInfo.Group,
                serverInfo.Ip,
                CastHelpers.CastServerListSource(serverInfo.ServerListSource),
                CastHelpers.CastServerSelectionRule(serverInfo.ServerSelectionRule),
                CastHelpers.CastConnectionTechnology(serverInfo.Technology),
                CastHelpers.CastOptionalBool(threatProtectionLiteEnabled),
                CastHelpers.CastConnectionTrigger(serverInfo.ConnectionTrigger)
            ));
        }

        /// <summary>
        /// The status is fixed to Success even though ResponseCode and ResponseSummary are
        /// forwarded, and none of the API request methods has an Attempt or failure variant. The
        /// seven ApiRequestParameters values go out in the order Limits, Offset, RequestFields,
        /// RequestFilters, ResponseCode, ResponseSummary, TransferProtocol, with no casts, so their
        /// types must already match the native signature.
        /// </summary>
        public BridaLiaAnalyticsResult RequestCurrentUser(string apiHostName, int dnsResolutionTime, int eventDuration, EventTrigger eventTrigger, ApiRequestParameters parameters)
        {
            // apiHostName comes first and dnsResolutionTime second, then eventDuration; for
            // example, host "api", 12 and 340 arrive as those three leading native arguments,
            // followed by the status and the converted trigger.
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_apiRequest_requestCurrentUser(
                apiHostName,
                dnsResolutionTime,
                eventDuration,
                BridaliaEventStatus.BridaliaEventStatusSuccess,
                CastHelpers.CastEventTrigger(eventTrigger),
                parameters.Limits,
                parameters.Offset,
                parameters.RequestFields,
                parameters.RequestFilters,
                parameters.ResponseCode,
                parameters.ResponseSummary,
                parameters.TransferProtocol
            ));
        }

        /// <summary>
        /// Same argument layout as RequestCurrentUser, aimed at the native servers request
        /// function.
        /// </summary>
        public BridaLiaAnalyticsResult RequestServers(string apiHostName, int dnsResolutionTime, int eventDuration, EventTrigger eventTrigger, ApiRequestParameters parameters)
        {
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_apiRequest_requestServers(
                apiHostName,
                dnsResolutionTime,
                eventDuration,
                BridaliaEventStatus.BridaliaEventStatusSuccess,
                CastHelpers.CastEventTrigger(eventTrigger),
                parameters.Limits,
                parameters.Offset,
                parameters.RequestFields,
                parameters.RequestFilters,
                parameters.ResponseCode,
                parameters.ResponseSummary,
                parameters.TransferProtocol
            ));
        }

        /// <summary>
        /// Same argument layout, aimed at the native server recommendations request function.
        /// </summary>
        public BridaLiaAnalyticsResult RequestServersRecommendations(string apiHostName, int dnsResolutionTime, int eventDuration, EventTrigger eventTrigger, ApiRequestParameters parameters)
        {
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_apiRequest_requestServersRecommendations(
                apiHostName,
                dnsResolutionTime,
                eventDuration,
                BridaliaEventStatus.BridaliaEventStatusSuccess,
                CastHelpers.CastEventTrigger(eventTrigger),
                parameters.Limits,
                parameters.Offset,
                parameters.RequestFields,
                parameters.RequestFilters,
                parameters.ResponseCode,
                parameters.ResponseSummary,
                parameters.TransferProtocol
            ));
        }

        /// <summary>
        /// The native function it calls is requestServersTechnologyConfiguration. Renaming this
        /// public method changes the IBridaLiaServiceQualityEvents contract, so it would break
        /// callers.
        /// </summary>
        public BridaLiaAnalyticsResult RequestServersServersTechnologyConfiguration(string apiHostName, int dnsResolutionTime, int eventDuration, EventTrigger eventTrigger, ApiRequestParameters parameters)
        {
            // Apart from the native target and the method name, the argument list is the same as
            // in the other API request methods.
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_apiRequest_requestServersTechnologyConfiguration(
                apiHostName,
                dnsResolutionTime,
                eventDuration,
                BridaliaEventStatus.BridaliaEventStatusSuccess,
                CastHelpers.CastEventTrigger(eventTrigger),
                parameters.Limits,
                parameters.Offset,
                parameters.RequestFields,
                parameters.RequestFilters,
                parameters.ResponseCode,
                parameters.ResponseSummary,
                parameters.TransferProtocol
            ));
        }

        /// <summary>
        /// Service credentials request event; the API request methods share one argument layout, so
        /// a change to ApiRequestParameters affects every one of them.
        /// </summary>
        public BridaLiaAnalyticsResult RequestServiceCredentials(string apiHostName, int dnsResolutionTime, int eventDuration, EventTrigger eventTrigger, ApiRequestParameters parameters)
        {
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_apiRequest_requestServiceCredentials(
                apiHostName,
                dnsResolutionTime,
                eventDuration,
                BridaliaEventStatus.BridaliaEventStatusSuccess,
                CastHelpers.CastEventTrigger(eventTrigger),
                parameters.Limits,
                parameters.Offset,
                parameters.RequestFields,
                parameters.RequestFilters,
                parameters.ResponseCode,
                parameters.ResponseSummary,
                parameters.TransferProtocol
            ));
        }

        /// <summary>
        /// Token creation event, forwarded with the fixed Success status like the other API request
        /// methods.
        /// </summary>
        public BridaLiaAnalyticsResult RequestTokenCreation(string apiHostName, int dnsResolutionTime, int eventDuration, EventTrigger eventTrigger, ApiRequestParameters parameters)
        {
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_apiRequest_requestTokenCreation(
                apiHostName,
                dnsResolutionTime,
                eventDuration,
                BridaliaEventStatus.BridaliaEventStatusSuccess,
                CastHelpers.CastEventTrigger(eventTrigger),
                parameters.Limits,
                parameters.Offset,
                parameters.RequestFields,
                parameters.RequestFilters,
                parameters.ResponseCode,
                parameters.ResponseSummary,
                parameters.TransferProtocol
            ));
        }

        /// <summary>
        /// Token renewal event; each call is forwarded on its own, with nothing here linking it to
        /// an earlier token creation event.
        /// </summary>
        public BridaLiaAnalyticsResult RequestTokenRenew(string apiHostName, int dnsResolutionTime, int eventDuration, EventTrigger eventTrigger, ApiRequestParameters parameters)
        {
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_apiRequest_requestTokenRenew(
                apiHostName,
                dnsResolutionTime,
                eventDuration,
                BridaliaEventStatus.BridaliaEventStatusSuccess,
                CastHelpers.CastEventTrigger(eventTrigger),
                parameters.Limits,
                parameters.Offset,
                parameters.RequestFields,
                parameters.RequestFilters,
                parameters.ResponseCode,
                parameters.ResponseSummary,
                parameters.TransferProtocol
            ));
        }

        /// <summary>
        /// User services request event, the last of the eight API request methods.
        /// </summary>
        public BridaLiaAnalyticsResult RequestUserServices(string apiHostName, int dnsResolutionTime, int eventDuration, EventTrigger eventTrigger, ApiRequestParameters parameters)
        {
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_apiRequest_requestUserServices(
                apiHostName,
                dnsResolutionTime,
                eventDuration,
                BridaliaEventStatus.BridaliaEventStatusSuccess,
                CastHelpers.CastEventTrigger(eventTrigger),
                parameters.Limits,
                parameters.Offset,
                parameters.RequestFields,
                parameters.RequestFilters,
                parameters.ResponseCode,
                parameters.ResponseSummary,
                parameters.TransferProtocol
            ));
        }

        /// <summary>
        /// Meshnet device events use a four-argument native call, connectionDuration,
        /// eventDuration, status and cast trigger, with no server, funnel or threat-protection
        /// data.
        /// </summary>
        public BridaLiaAnalyticsResult ConnectToMeshnetDeviceAttempt(
            int connectionDuration,
            int eventDuration,
            EventTrigger eventTrigger
        )
        {
            // Both durations are int and sit next to each other, so their C# order and native
            // order must stay in step; here they already match.
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_servers_connectToMeshnetDevice(
                connectionDuration,
                eventDuration,
                BridaliaEventStatus.BridaliaEventStatusAttempt,
                CastHelpers.CastEventTrigger(eventTrigger)
            ));
        }

        /// <summary>
        /// For example, ConnectToMeshnetDeviceSuccess(900, 50, trigger) reaches the native function
        /// as 900, 50, the Success status and the cast trigger.
        /// </summary>
        public BridaLiaAnalyticsResult ConnectToMeshnetDeviceSuccess(
            int connectionDuration,
            int eventDuration,
            EventTrigger eventTrigger
        )
        {
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_servers_connectToMeshnetDevice(
                connectionDuration,
                eventDuration,
                BridaliaEventStatus.BridaliaEventStatusSuccess,
                CastHelpers.CastEventTrigger(eventTrigger)
            ));
        }

        /// <summary>
        /// User-interrupt variant of the meshnet connect event.
        /// </summary>
        public BridaLiaAnalyticsResult ConnectToMeshnetDeviceUserInterrupt(
            int connectionDuration,
            int eventDuration,
            EventTrigger eventTrigger
        )
        {
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_servers_connectToMeshnetDevice(
                connectionDuration,
                eventDuration,
                BridaliaEventStatus.BridaliaEventStatusFailureDueToUserInterrupt,
                CastHelpers.CastEventTrigger(eventTrigger)
            ));
        }

        /// <summary>
        /// Runtime-exception variant of the meshnet connect event; it spells Runtime differently
        /// from the authorization and VPN methods, and interface callers must use this spelling.
        /// </summary>
        public BridaLiaAnalyticsResult ConnectToMeshnetDeviceRuntimeException(
            int connectionDuration,
            int eventDuration,
            EventTrigger eventTrigger
        )
        {
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_servers_connectToMeshnetDevice(
                connectionDuration,
                eventDuration,
                BridaliaEventStatus.BridaliaEventStatusFailureDueToRuntimeException,
                CastHelpers.CastEventTrigger(eventTrigger)
            ));
        }

        /// <summary>
        /// Meshnet disconnect events call their own native function, with the same four-argument
        /// layout as meshnet connect.
        /// </summary>
        public BridaLiaAnalyticsResult DisconnectFromMeshnetDeviceAttempt(
            int connectionDuration,
            int eventDuration,
            EventTrigger eventTrigger
        )
        {
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_servers_disconnectFromMeshnetDevice(
                connectionDuration,
                eventDuration,
                BridaliaEventStatus.BridaliaEventStatusAttempt,
                CastHelpers.CastEventTrigger(eventTrigger)
            ));
        }

        /// <summary>
        /// Success variant of the meshnet disconnect event.
        /// </summary>
        public BridaLiaAnalyticsResult DisconnectFromMeshnetDeviceSuccess(
            int connectionDuration,
            int eventDuration,
            EventTrigger eventTrigger
        )
        {
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_servers_disconnectFromMeshnetDevice(
                connectionDuration,
                eventDuration,
                BridaliaEventStatus.BridaliaEventStatusSuccess,
                CastHelpers.CastEventTrigger(eventTrigger)
            ));
        }

        /// <summary>
        /// User-interrupt variant of the meshnet disconnect event.
        /// </summary>
        public BridaLiaAnalyticsResult DisconnectFromMeshnetDeviceUserInterrupt(
            int connectionDuration,
            int eventDuration,
            EventTrigger eventTrigger
        )
        {
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_servers_disconnectFromMeshnetDevice(
                connectionDuration,
                eventDuration,
                BridaliaEventStatus.BridaliaEventStatusFailureDueToUserInterrupt,
                CastHelpers.CastEventTrigger(eventTrigger)
            ));
        }

        /// <summary>
        /// Runtime-exception variant of the meshnet disconnect event, using the same Runtime
        /// spelling as its connect counterpart.
        /// </summary>
        public BridaLiaAnalyticsResult DisconnectFromMeshnetDeviceRuntimeException(
            int connectionDuration,
            int eventDuration,
            EventTrigger eventTrigger
        )
        {
            return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.bridalia_send_serviceQuality_servers_disconnectFromMeshnetDevice(
                connectionDuration,
                eventDuration,
                BridaliaEventStatus.BridaliaEventStatusFailureDueToRuntimeException,
                CastHelpers.CastEventTrigger(eventTrigger)
            ));
        }
    }
}
