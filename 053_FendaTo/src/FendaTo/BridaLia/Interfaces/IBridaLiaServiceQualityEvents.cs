/*
 * Declares service-quality analytics events; each event is one method that returns a
 * BridaLiaAnalyticsResult. Login, logout, register, VPN connect and disconnect, and meshnet device
 * flows each come as four outcomes: Attempt, Success, UserInterrupt and a runtime-exception
 * variant. Within each group the parameter lists are identical, so the same context values fit
 * whichever outcome applies. Durations and periods are plain ints whose unit the signatures do not
 * fix. API request events each have one method with a shared shape.
 */
using FendaTo.BridaLia.Enums;
using FendaTo.BridaLia.Models;
using moose.bridalia;

namespace FendaTo.BridaLia.Interfaces
{
    public interface IBridaLiaServiceQualityEvents
    {
        /// <summary>
        /// Lifecycle events take only an int period, unlike the duration-and-trigger events that
        /// follow.
        /// </summary>
        BridaLiaAnalyticsResult StartTrial(int period);
        BridaLiaAnalyticsResult HeartBeat(int period);
        BridaLiaAnalyticsResult OpenApp(int period);
        BridaLiaAnalyticsResult FirstOpenApp(int period);

        /// <summary>
        /// How long startup took, where it started from and the screen it finished on.
        /// </summary>
        BridaLiaAnalyticsResult AppStart(int duration, EventTrigger trigger, BridaliaStartPoint startPoint,
            BridaliaFinishScreen finishScreen);

        /// <summary>
        /// The account flag uses BridaliaOptBool rather than bool in all four login, logout and
        /// register outcomes.
        /// </summary>
        BridaLiaAnalyticsResult LoginAttempt(int duration, EventTrigger trigger,
            BridaliaOptBool alteredFlowOnMelranexAccount);

        BridaLiaAnalyticsResult LoginSuccess(int duration, EventTrigger trigger,
            BridaliaOptBool alteredFlowOnMelranexAccount);

        BridaLiaAnalyticsResult LoginUserInterrupt(int duration, EventTrigger trigger,
            BridaliaOptBool alteredFlowOnMelranexAccount);

        BridaLiaAnalyticsResult LoginRunTimeException(int duration, EventTrigger trigger,
            BridaliaOptBool alteredFlowOnMelranexAccount);

        BridaLiaAnalyticsResult LogoutAttempt(int duration, EventTrigger trigger,
            BridaliaOptBool alteredFlowOnMelranexAccount);

        BridaLiaAnalyticsResult LogoutSuccess(int duration, EventTrigger trigger,
            BridaliaOptBool alteredFlowOnMelranexAccount);

        BridaLiaAnalyticsResult LogoutUserInterrupt(int duration, EventTrigger trigger,
            BridaliaOptBool alteredFlowOnMelranexAccount);

        BridaLiaAnalyticsResult LogoutRunTimeException(int duration, EventTrigger trigger,
            BridaliaOptBool alteredFlowOnMelranexAccount);

        BridaLiaAnalyticsResult RegisterAttempt(int duration, EventTrigger trigger,
            BridaliaOptBool alteredFlowOnMelranexAccount);

        BridaLiaAnalyticsResult RegisterSuccess(int duration, EventTrigger trigger,
            BridaliaOptBool alteredFlowOnMelranexAccount);

        BridaLiaAnalyticsResult RegisterUserInterrupt(int duration, EventTrigger trigger,
            BridaliaOptBool alteredFlowOnMelranexAccount);

        BridaLiaAnalyticsResult RegisterRunTimeException(int duration, EventTrigger trigger,
            BridaliaOptBool alteredFlowOnMelranexAccount);

        /// <summary>
        /// VPN connect events take two durations, one for the connection and one for the event,
        /// plus a funnel string and ServerInfo.
        /// </summary>
        BridaLiaAnalyticsResult ConnectToVpnAttempt(OptionalBool threatProtectionLiteEnabled,
            string connectionFunnel, int connectionDuration, int eventDuration, EventTrigger trigger,
            ServerInfo serverInfo);

        BridaLiaAnalyticsResult ConnectToVpnSuccess(OptionalBool threatProtectionLiteEnabled,
            string connectionFunnel, int connectionDuration, int eventDuration, EventTrigger trigger,
            ServerInfo serverInfo);

        BridaLiaAnalyticsResult ConnectToVpnUserInterrupt(OptionalBool threatProtectionLiteEnabled,
            string connectionFunnel, int connectionDuration, int eventDuration, EventTrigger trigger,
            ServerInfo serverInfo);

        /// <summary>
        /// From here the first OptionalBool parameter is named cybersecEnabled instead of
        /// threatProtectionLiteEnabled, but its type and position are unchanged.
        /// </summary>
        BridaLiaAnalyticsResult ConnectToVpnRunTimeException(OptionalBool cybersecEnabled, string connectionFunnel,
            int connectionDuration, int eventDuration, EventTrigger trigger, ServerInfo serverInfo);

        /// <summary>
        /// Disconnect events reuse the connect parameter list unchanged, so both durations and
        /// ServerInfo must be supplied when disconnecting too.
        /// </summary>
        BridaLiaAnalyticsResult DisconnectToVpnAttempt(OptionalBool cybersecEnabled, string connectionFunnel,
            int connectionDuration, int eventDuration, EventTrigger trigger, ServerInfo serverInfo);

        BridaLiaAnalyticsResult DisconnectToVpnSuccess(OptionalBool cybersecEnabled, string connectionFunnel,
            int connectionDuration, int eventDuration, EventTrigger trigger, ServerInfo serverInfo);

        BridaLiaAnalyticsResult DisconnectToVpnUserInterrupt(OptionalBool cybersecEnabled, string connectionFunnel,
            int connectionDuration, int eventDuration, EventTrigger trigger, ServerInfo serverInfo);

        BridaLiaAnalyticsResult DisconnectToVpnRunTimeException(OptionalBool cybersecEnabled,
            string connectionFunnel,
            int connectionDuration, int eventDuration, EventTrigger trigger, ServerInfo serverInfo);

        /// <summary>
        /// Every API request event has the same shape: host name, DNS resolution time and event
        /// duration, trigger, and ApiRequestParameters; here the trigger parameter is named
        /// eventTrigger.
        /// </summary>
        BridaLiaAnalyticsResult RequestCurrentUser(string apiHostName, int dnsResolutionTime,
            int eventDuration, EventTrigger eventTrigger, ApiRequestParameters parameters);

        BridaLiaAnalyticsResult RequestServers(string apiHostName, int dnsResolutionTime, int eventDuration,
            EventTrigger eventTrigger, ApiRequestParameters parameters);

        BridaLiaAnalyticsResult RequestServersRecommendations(string apiHostName, int dnsResolutionTime,
            int eventDuration, EventTrigger eventTrigger, ApiRequestParameters parameters);

        BridaLiaAnalyticsResult RequestServersServersTechnologyConfiguration(string apiHostName, int dnsResolutionTime,
            int eventDuration,
            EventTrigger eventTrigger, ApiRequestParameters parameters);

        BridaLiaAnalyticsResult RequestServiceCredentials(string apiHostName, int dnsResolutionTime,
            int eventDuration,
            EventTrigger eventTrigger, ApiRequestParameters parameters);

        BridaLiaAnalyticsResult RequestTokenCreation(string apiHostName, int dnsResolutionTime, int eventDuration,
            EventTrigger eventTrigger, ApiRequestParameters parameters);

        BridaLiaAnalyticsResult RequestTokenRenew(string apiHostName, int dnsResolutionTime, int eventDuration,
            EventTrigger eventTrigger, ApiRequestParameters parameters);

        BridaLiaAnalyticsResult RequestUserServices(string apiHostName, int dnsResolutionTime, int eventDuration,
            EventTrigger eventTrigger, ApiRequestParameters parameters);

        /// <summary>
        /// Meshnet device events carry no server or funnel context, only two durations and a
        /// trigger, and their failure outcome is spelled RuntimeException.
        /// </summary>
        BridaLiaAnalyticsResult ConnectToMeshnetDeviceAttempt(int connectionDuration, int eventDuration,
            EventTrigger eventTrigger);

        BridaLiaAnalyticsResult ConnectToMeshnetDeviceSuccess(int connectionDuration, int eventDuration,
            EventTrigger eventTrigger);

        BridaLiaAnalyticsResult ConnectToMeshnetDeviceUserInterrupt(int connectionDuration, int eventDuration,
            EventTrigger eventTrigger);

        BridaLiaAnalyticsResult ConnectToMeshnetDeviceRuntimeException(int connectionDuration, int eventDuration,
            EventTrigger eventTrigger);

        /// <summary>
        /// Disconnect events for a meshnet device have the same three parameters as connect.
        /// </summary>
        BridaLiaAnalyticsResult DisconnectFromMeshnetDeviceAttempt(int connectionDuration, int eventDuration,
            EventTrigger eventTrigger);

        BridaLiaAnalyticsResult DisconnectFromMeshnetDeviceSuccess(int connectionDuration, int eventDuration,
            EventTrigger eventTrigger);

        BridaLiaAnalyticsResult DisconnectFromMeshnetDeviceUserInterrupt(int connectionDuration, int eventDuration,
            EventTrigger eventTrigger);

        BridaLiaAnalyticsResult DisconnectFromMeshnetDeviceRuntimeException(int connectionDuration, int eventDuration,
            EventTrigger eventTrigger);
    }
}
