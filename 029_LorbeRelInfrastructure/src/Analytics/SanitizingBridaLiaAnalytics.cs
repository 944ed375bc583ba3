/*
 * Wraps another IBridaLiaAnalytics and passes every call on to it, but first blanks identifying
 * fields in server data when that server belongs to a dedicated group. Each method that receives a
 * ServerInfo or ServerDescription runs it through one of three private SanitizeIdentifiableData
 * overloads and then hands that same object to the inner instance. ServerInfo is matched by its
 * Group name against the static name list built from ServerGroupExtensions.DedicatedGroups, while
 * ServerDescription is matched through its metadata categories. The only state is the wrapped
 * instance and that static list, and nothing is kept between calls.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Shared;
using BrareVan.FendaTo.BridaLia;
using FendaTo.BridaLia;
using BrareVan.FendaTo.BridaLia.Enums;
using BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;
using BrareVan.FendaTo.BridaLia.Models;
using FendaTo.Core.Enums;
using moose.bridalia;
using FendaTo.BridaLia.Enums;
using FendaTo.BridaLia.Models;
using FendaTo.Core.Enums;

namespace LorbeRel.Infrastructure.Analytics
{
    /// <summary>
    /// Decorator over another IBridaLiaAnalytics. Methods that carry server data first blank
    /// identifying fields for dedicated-group servers. Every other method forwards its arguments
    /// unchanged. Events for servers outside the dedicated groups pass through as given.
    /// </summary>
    public class SanitizingBridaLiaAnalytics : IBridaLiaAnalytics
    {
        /// <summary>
        /// Built once from ServerGroupExtensions.DedicatedGroups and converted to the library's own
        /// ServerGroup type, because ServerInfo.Group carries that type. A group added to
        /// DedicatedGroups is picked up here without further changes.
        /// </summary>
        // ServerInfo.Group is the group's name (a string) in this SDK, so the names are compared.
        private static readonly string[] _sanitizableMooseGroups = ServerGroupExtensions.DedicatedGroups
            .Select(group => group.AsMooseServerGroup().ToString())
            .ToArray();

        /// <summary>
        /// The wrapped implementation that receives every call, after sanitizing where it applies.
        /// It is set once in the constructor and never replaced, so the result of each event comes
        /// entirely from this instance.
        /// </summary>
        private readonly IBridaLiaAnalytics _inner;

        /// <summary>
        /// Takes the implementation to decorate. The constructor does no checks and builds nothing,
        /// so wrapping is cheap and the static group list is not rebuilt for each instance.
        /// </summary>
        public SanitizingBridaLiaAnalytics(IBridaLiaAnalytics inner)
        {
            _inner = inner;
        }

        /// <summary>
        /// Applies to every ConnectToVpn overload that carries a recommendation id: sanitizing runs
        /// before forwarding, so the inner call only ever sees the blanked Domain and id for a
        /// dedicated-group server. Reversing the two lines would send the raw values.
        /// </summary>
        public void ConnectToVpnAttempt(string funnel, int eventDuration, EventTrigger trigger,
            ServerInfo serverInfo, ServerPickerExceptionCode exceptionCode, Guid recommendationUuid)
        {
            // recommendationUuid is a by-value Guid parameter here, so passing it by ref changes
            // only this method's local copy. The inner call on the next line gets Guid.Empty for a
            // dedicated-group server, but the caller's own Guid variable stays as it was.
            SanitizeIdentifiableData(serverInfo, ref recommendationUuid);
            // The same serverInfo reference that was just sanitized is passed on, so any blanked
            // Domain is what the inner implementation records.
            _inner.ConnectToVpnAttempt(funnel, eventDuration, trigger, serverInfo, exceptionCode, recommendationUuid);
        }

        public void ConnectToVpnSuccess(string funnel, int eventDuration, EventTrigger trigger,
            ServerInfo serverInfo, Guid recommendationUuid)
        {
            SanitizeIdentifiableData(serverInfo, ref recommendationUuid);
            _inner.ConnectToVpnSuccess(funnel, eventDuration, trigger, serverInfo, recommendationUuid);
        }

        public void ConnectToVpnUserInterrupt(string funnel, int eventDuration, EventTrigger trigger,
            ServerInfo serverInfo, Guid recommendationUuid)
        {
            SanitizeIdentifiableData(serverInfo, ref recommendationUuid);
            _inner.ConnectToVpnUserInterrupt(funnel, eventDuration, trigger, serverInfo, recommendationUuid);
        }

        /// <summary>
        /// Three overloads share this name and differ only in the exception-code enum type
        /// (server-side, OpenVPN, Telio). Each one sanitizes in the same way, so a new overload
        /// needs the same sanitize-then-forward pair.
        /// </summary>
        public void ConnectToVpnRuntimeException(string funnel, int eventDuration, EventTrigger trigger,
            ServerInfo serverInfo, ServerSideExceptionCode exceptionCode, Guid recommendationUuid)
        {
            SanitizeIdentifiableData(serverInfo, ref recommendationUuid);
            _inner.ConnectToVpnRuntimeException(funnel, eventDuration, trigger, serverInfo, exceptionCode,
                recommendationUuid);
        }

        public void ConnectToVpnRuntimeException(string funnel, int eventDuration, EventTrigger trigger,
            ServerInfo serverInfo, OpenVpnExceptionCode exceptionCode, Guid recommendationUuid)
        {
            SanitizeIdentifiableData(serverInfo, ref recommendationUuid);
            _inner.ConnectToVpnRuntimeException(funnel, eventDuration, trigger, serverInfo, exceptionCode,
                recommendationUuid);
        }

        public void ConnectToVpnRuntimeException(string funnel, int eventDuration, EventTrigger trigger,
            ServerInfo serverInfo, TelioExceptionCode exceptionCode, Guid recommendationUuid)
        {
            SanitizeIdentifiableData(serverInfo, ref recommendationUuid);
            _inner.ConnectToVpnRuntimeException(funnel, eventDuration, trigger, serverInfo, exceptionCode,
                recommendationUuid);
        }

        /// <summary>
        /// This is the only ServerInfo event here that declares the server as nullable, because a
        /// disconnect attempt can be reported without a known server.
        /// </summary>
        public void DisconnectToVpnAttempt(int eventDuration, EventTrigger trigger, ServerInfo? serverInfo,
            Guid recommendationUuid)
        {
            // The guard is needed because the sanitizer reads serverInfo.Group without a null
            // check and would throw. With a null server, recommendationUuid is forwarded
            // unchanged, whichever server it came from.
            if (serverInfo != null)
            {
                SanitizeIdentifiableData(serverInfo, ref recommendationUuid);
            }
            // Forwarded whether or not sanitizing ran, so a null serverInfo still reaches the
            // inner implementation as null.
            _inner.DisconnectToVpnAttempt(eventDuration, trigger, serverInfo, recommendationUuid);
        }

        /// <summary>
        /// Same pattern as the connect events: Domain and the recommendation id are blanked for
        /// dedicated-group servers, while connectionDuration and connectionFunnel pass through
        /// untouched.
        /// </summary>
        public void DisconnectToVpnSuccess(int eventDuration, int connectionDuration, EventTrigger trigger,
            ServerInfo serverInfo, string connectionFunnel, Guid recommendationUuid)
        {
            SanitizeIdentifiableData(serverInfo, ref recommendationUuid);
            _inner.DisconnectToVpnSuccess(eventDuration, connectionDuration, trigger, serverInfo, connectionFunnel,
                recommendationUuid);
        }

        /// <summary>
        /// These disconnect and pause events carry no recommendation id, so they use the two-field
        /// overload that clears only Domain.
        /// </summary>
        public void DisconnectToVpnUserInterrupt(int eventDuration, EventTrigger trigger, ServerInfo serverInfo)
        {
            SanitizeIdentifiableData(serverInfo);
            _inner.DisconnectToVpnUserInterrupt(eventDuration, trigger, serverInfo);
        }

        public void DisconnectToVpnRunTimeException(int eventDuration, EventTrigger trigger, ServerInfo serverInfo)
        {
            SanitizeIdentifiableData(serverInfo);
            _inner.DisconnectToVpnRunTimeException(eventDuration, trigger, serverInfo);
        }

        /// <summary>
        /// Note the parameter order differs from the disconnect events (serverInfo before trigger);
        /// the forward keeps that order exactly.
        /// </summary>
        public void PauseToVpnUserInterrupt(int eventDuration, ServerInfo serverInfo, EventTrigger trigger,
            int connectionDuration, string connectionFunnel)
        {
            SanitizeIdentifiableData(serverInfo);
            _inner.PauseToVpnUserInterrupt(eventDuration, serverInfo, trigger, connectionDuration, connectionFunnel);
        }

        /// <summary>
        /// Forwards the inner Task directly instead of awaiting it. Sanitizing runs synchronously
        /// before the call, so the description is already blanked by the time the inner
        /// implementation starts.
        /// </summary>
        public Task SetCurrentStatus(bool isVpnOn, ServerDescription? serverDescription = null)
        {
            // serverDescription defaults to null; the ServerDescription overload handles null
            // itself, so no guard is needed here, unlike DisconnectToVpnAttempt.
            SanitizeIdentifiableData(serverDescription);
            return _inner.SetCurrentStatus(isVpnOn, serverDescription);
        }

        /// <summary>
        /// Sanitizes the richer ServerDescription model. It decides by the server's metadata
        /// categories through ContainsDedicatedGroup rather than by the group-name list used for
        /// ServerInfo, so the two checks can be changed independently.
        /// </summary>
        private void SanitizeIdentifiableData(ServerDescription? serverInfo)
        {
            // Short-circuit order matters: the null test must come first, because MetaData is
            // dereferenced only after it passes.
            if (serverInfo != null && serverInfo.MetaData.Categories.ContainsDedicatedGroup())
            {
                // Two separate public-key fields are blanked, one in the metadata and one in the
                // connection info. Clearing only one would still leave the other visible to the
                // inner implementation.
                serverInfo.MetaData.PublicKey = string.Empty;
                serverInfo.ServerConnectRelatedInfo.PublicKey = string.Empty;
            }
        }

        /// <summary>
        /// Used by events without a recommendation id. It works on the name list, so serverInfo
        /// must not be null: reading Group on a null reference would throw.
        /// </summary>
        private void SanitizeIdentifiableData(ServerInfo serverInfo)
        {
            // A server whose Group name is not in the list, including a Group that matches no
            // dedicated group at all, falls through with every field left as it was.
            if (_sanitizableMooseGroups.ContainsInArray(serverInfo.Group))
            {
                // Only the Domain field is cleared; every other property of serverInfo is
                // forwarded as received.
                serverInfo.Domain = string.Empty;
            }
        }

        /// <summary>
        /// Same group test as the overload above, extended to the recommendation id. For example, a
        /// dedicated-group server ends up with an empty Domain and Guid.Empty, while a server of
        /// any other group keeps both values.
        /// </summary>
        private void SanitizeIdentifiableData(ServerInfo serverInfo, ref Guid recommendationUuid)
        {
            if (_sanitizableMooseGroups.ContainsInArray(serverInfo.Group))
            {
                serverInfo.Domain = string.Empty;
                // Writes through the ref parameter into the calling event method's local copy,
                // which is then passed to the inner call.
                recommendationUuid = Guid.Empty;
            }
        }
        
        /// <summary>
        /// From here on, methods that carry no server data are plain pass-throughs with identical
        /// arguments, defaults included.
        /// </summary>
        public void ClearCurrentServerContext()
        {
            _inner.ClearCurrentServerContext();
        }

        /// <summary>
        /// A null settings value, which is the default, is forwarded as null and not replaced here.
        /// </summary>
        public void SetSettings(SettingsDto? settings = null)
        {
            _inner.SetSettings(settings);
        }

        /// <summary>
        /// protocolServerCount keeps its default of 1 when the caller omits it, and that value
        /// reaches the inner call.
        /// </summary>
        public void SetProtocolRetryMeta(bool isRetry, int protocolServerCount = 1)
        {
            _inner.SetProtocolRetryMeta(isRetry, protocolServerCount);
        }

        public void UserPreferencesColorTheme(BridaliaColorTheme colorTheme)
        {
            _inner.UserPreferencesColorTheme(colorTheme);
        }

        /// <summary>
        /// The click and shown events pass value as an object without inspecting or copying it, so
        /// whatever it holds is forwarded as is.
        /// </summary>
        public void ButtonClicked(string fromReference, string itemName, object? value = null)
        {
            _inner.ButtonClicked(fromReference, itemName, value);
        }

        public void HyperlinkClicked(string fromReference, string itemName, object? value = null)
        {
            _inner.HyperlinkClicked(fromReference, itemName, value);
        }

        public void SwitchClicked(string fromReference, string itemName, object? value = null)
        {
            _inner.SwitchClicked(fromReference, itemName, value);
        }

        public void SliderClicked(string fromReference, string itemName, object? value = null)
        {
            _inner.SliderClicked(fromReference, itemName, value);
        }

        public void TabOrScreenClicked(string fromReference, string itemName, object? value = null)
        {
            _inner.TabOrScreenClicked(fromReference, itemName, value);
        }

        public void DropdownClicked(string fromReference, string itemName, object? value = null)
        {
            _inner.DropdownClicked(fromReference, itemName, value);
        }

        public void TextBoxClicked(string fromReference, string itemName, object? value = null)
        {
            _inner.TextBoxClicked(fromReference, itemName, value);
        }

        public void TabOrScreenShown(string fromReference, string itemName, object? value = null)
        {
            _inner.TabOrScreenShown(fromReference, itemName, value);
        }

        /// <summary>
        /// The two-argument notification events forward only popupType and itemName. The overloads
        /// near the end of the class add isSystemNotification.
        /// </summary>
        public void NotificationShowed(PopupType popupType, string itemName)
        {
            _inner.NotificationShowed(popupType, itemName);
        }

        public void NotificationOpened(PopupType popupType, string itemName)
        {
            _inner.NotificationOpened(popupType, itemName);
        }

        public void NotificationClosed(PopupType popupType, string itemName)
        {
            _inner.NotificationClosed(popupType, itemName);
        }

        /// <summary>
        /// The developer-context setters differ only in the value type; each forwards path and
        /// value without validation.
        /// </summary>
        public void SetDeveloperEventContextBool(string path, bool value)
        {
            _inner.SetDeveloperEventContextBool(path, value);
        }

        public void SetDeveloperEventContextFloat(string path, float value)
        {
            _inner.SetDeveloperEventContextFloat(path, value);
        }

        public void SetDeveloperEventContextInt(string path, int value)
        {
            _inner.SetDeveloperEventContextInt(path, value);
        }

        public void SetDeveloperEventContextLong(string path, long value)
        {
            _inner.SetDeveloperEventContextLong(path, value);
        }

        public void SetDeveloperEventContextString(string path, string value)
        {
            _inner.SetDeveloperEventContextString(path, value);
        }

        /// <summary>
        /// Login, logout and register events carry no server data, so none of them run a sanitizer.
        /// </summary>
        public void LoginAttempt(int eventDuration, EventTrigger trigger)
        {
            _inner.LoginAttempt(eventDuration, trigger);
        }

        public void LoginSuccess(int eventDuration, EventTrigger trigger, bool loginFlowAltered = false)
        {
            _inner.LoginSuccess(eventDuration, trigger, loginFlowAltered);
        }

        public void LoginUserInterrupt(int eventDuration, EventTrigger trigger,
            LoginAndRegisterExceptionCode exceptionCode)
        {
            _inner.LoginUserInterrupt(eventDuration, trigger, exceptionCode);
        }

        public void LoginRunTimeException(int eventDuration, EventTrigger trigger,
            LoginAndRegisterExceptionCode errorCode, bool loginFlowAltered = false)
        {
            _inner.LoginRunTimeException(eventDuration, trigger, errorCode, loginFlowAltered);
        }

        public void LogoutAttempt(int eventDuration, EventTrigger trigger)
        {
            _inner.LogoutAttempt(eventDuration, trigger);
        }

        /// <summary>
        /// exceptionCode defaults to LogoutExceptionCode.None, so a caller that omits it still
        /// forwards that explicit value.
        /// </summary>
        public void LogoutSuccess(int eventDuration, EventTrigger trigger,
            LogoutExceptionCode exceptionCode = LogoutExceptionCode.None)
        {
            _inner.LogoutSuccess(eventDuration, trigger, exceptionCode);
        }

        public void LogoutUserInterrupt(int eventDuration, EventTrigger trigger)
        {
            _inner.LogoutUserInterrupt(eventDuration, trigger);
        }

        public void LogoutRunTimeException(int eventDuration, EventTrigger trigger)
        {
            _inner.LogoutRunTimeException(eventDuration, trigger);
        }

        public void RegisterAttempt(int eventDuration, EventTrigger trigger)
        {
            _inner.RegisterAttempt(eventDuration, trigger);
        }

        public void RegisterSuccess(int eventDuration, EventTrigger trigger, bool registerFlowAltered = false)
        {
            _inner.RegisterSuccess(eventDuration, trigger, registerFlowAltered);
        }

        public void RegisterUserInterrupt(int eventDuration, EventTrigger trigger,
            LoginAndRegisterExceptionCode exceptionCode)
        {
            _inner.RegisterUserInterrupt(eventDuration, trigger, exceptionCode);
        }

        public void RegisterRunTimeException(int eventDuration, EventTrigger trigger,
            LoginAndRegisterExceptionCode errorCode, bool registerFlowAltered = false)
        {
            _inner.RegisterRunTimeException(eventDuration, trigger, errorCode, registerFlowAltered);
        }

        /// <summary>
        /// Returns the inner result unchanged, including a null Task when the inner implementation
        /// returns one.
        /// </summary>
        public Task? SetCurrentRetryServerStatus(int count)
        {
            return _inner.SetCurrentRetryServerStatus(count);
        }

        /// <summary>
        /// The three detection values are forwarded without any check of how they combine.
        /// </summary>
        public void SendStatusNoNet(BridaliaNoNetDetectionMethod detectionMethod,
            BridaliaNoNetDetectionType detectionType, BridaliaNoNetStatus status)
        {
            _inner.SendStatusNoNet(detectionMethod, detectionType, status);
        }

        /// <summary>
        /// Meshnet device events carry only timing and trigger, so there is nothing to sanitize.
        /// </summary>
        public void ConnectToMeshnetDeviceAttempt(int eventDuration, EventTrigger trigger)
        {
            _inner.ConnectToMeshnetDeviceAttempt(eventDuration, trigger);
        }

        public void ConnectToMeshnetDeviceSuccess(int eventDuration, EventTrigger trigger)
        {
            _inner.ConnectToMeshnetDeviceSuccess(eventDuration, trigger);
        }

        public void ConnectToMeshnetDeviceUserInterrupt(int eventDuration, EventTrigger trigger)
        {
            _inner.ConnectToMeshnetDeviceUserInterrupt(eventDuration, trigger);
        }

        public void ConnectToMeshnetDeviceRunTimeException(int eventDuration, EventTrigger trigger)
        {
            _inner.ConnectToMeshnetDeviceRunTimeException(eventDuration, trigger);
        }

        public void DisconnectToMeshnetDeviceAttempt(int eventDuration, EventTrigger trigger)
        {
            _inner.DisconnectToMeshnetDeviceAttempt(eventDuration, trigger);
        }

        /// <summary>
        /// Unlike most events here, connectionDuration comes before eventDuration; the forward
        /// keeps that order, so swapping the arguments would mislabel the two durations.
        /// </summary>
        public void DisconnectToMeshnetDeviceSuccess(int connectionDuration, int eventDuration, EventTrigger trigger)
        {
            _inner.DisconnectToMeshnetDeviceSuccess(connectionDuration, eventDuration, trigger);
        }

        public void DisconnectToMeshnetDeviceUserInterrupt(int eventDuration, EventTrigger trigger)
        {
            _inner.DisconnectToMeshnetDeviceUserInterrupt(eventDuration, trigger);
        }

        public void DisconnectToMeshnetDeviceRunTimeException(int eventDuration, EventTrigger trigger)
        {
            _inner.DisconnectToMeshnetDeviceRunTimeException(eventDuration, trigger);
        }

        /// <summary>
        /// Server-list request events pass apiHostName and the request parameters unchanged. These
        /// events are not sanitized, because no server description is involved.
        /// </summary>
        public void RequestServersSuccess(string apiHostName, int dnsResolutionTime, int eventDuration, ApiRequestParameters apiRequestParameters)
        {
            _inner.RequestServersSuccess(apiHostName, dnsResolutionTime, eventDuration, apiRequestParameters);
        }

        public void RequestServersRuntimeException(string apiHostName, int dnsResolutionTime, int eventDuration, ApiRequestParameters apiRequestParameters)
        {
            _inner.RequestServersRuntimeException(apiHostName, dnsResolutionTime, eventDuration, apiRequestParameters);
        }

        public void RequestServersUserInterrupt(string apiHostName, int dnsResolutionTime, int eventDuration, ApiRequestParameters apiRequestParameters)
        {
            _inner.RequestServersUserInterrupt(apiHostName, dnsResolutionTime, eventDuration, apiRequestParameters);
        }

        public void RequestServersAttempt(string apiHostName, int dnsResolutionTime, int eventDuration, ApiRequestParameters apiRequestParameters)
        {
            _inner.RequestServersAttempt(apiHostName, dnsResolutionTime, eventDuration, apiRequestParameters);
        }

        /// <summary>
        /// The recommendation request events follow the same pass-through pattern as the
        /// server-list requests above.
        /// </summary>
        public void RequestServersRecommendationsSuccess(string apiHostName, int dnsResolutionTime, int eventDuration, ApiRequestParameters apiRequestParameters)
        {
            _inner.RequestServersRecommendationsSuccess(apiHostName, dnsResolutionTime, eventDuration, apiRequestParameters);
        }

        public void RequestServersRecommendationsRuntimeException(string apiHostName, int dnsResolutionTime, int eventDuration, ApiRequestParameters apiRequestParameters)
        {
            _inner.RequestServersRecommendationsRuntimeException(apiHostName, dnsResolutionTime, eventDuration, apiRequestParameters);
        }

        public void RequestServersRecommendationsUserInterrupt(string apiHostName, int dnsResolutionTime, int eventDuration, ApiRequestParameters apiRequestParameters)
        {
            _inner.RequestServersRecommendationsUserInterrupt(apiHostName, dnsResolutionTime, eventDuration, apiRequestParameters);
        }

        public void RequestServersRecommendationsAttempt(string apiHostName, int dnsResolutionTime, int eventDuration, ApiRequestParameters apiRequestParameters)
        {
            _inner.RequestServersRecommendationsAttempt(apiHostName, dnsResolutionTime, eventDuration, apiRequestParameters);
        }

        // Members callers use besides the events above. Server data is sanitized as above; the
        // rest is forwarded unchanged.
        public void ConnectToVpnAttempt(int eventDuration, EventTrigger trigger, ServerInfo serverInfo)
        {
            // These shorter connect overloads have no recommendation id and use the Domain-only
            // sanitizer. Like the other non-nullable events, they need a non-null serverInfo.
            SanitizeIdentifiableData(serverInfo);
            _inner.ConnectToVpnAttempt(eventDuration, trigger, serverInfo);
        }

        public void ConnectToVpnSuccess(int eventDuration, EventTrigger trigger, ServerInfo serverInfo)
        {
            SanitizeIdentifiableData(serverInfo);
            _inner.ConnectToVpnSuccess(eventDuration, trigger, serverInfo);
        }

        public void ConnectToVpnUserInterrupt(int eventDuration, EventTrigger trigger, ServerInfo serverInfo)
        {
            SanitizeIdentifiableData(serverInfo);
            _inner.ConnectToVpnUserInterrupt(eventDuration, trigger, serverInfo);
        }

        /// <summary>
        /// Spelled RunTimeException, which makes it a separate member from the RuntimeException
        /// overloads above, not another overload of them.
        /// </summary>
        public void ConnectToVpnRunTimeException(int eventDuration, EventTrigger trigger, ServerInfo serverInfo)
        {
            SanitizeIdentifiableData(serverInfo);
            _inner.ConnectToVpnRunTimeException(eventDuration, trigger, serverInfo);
        }

        /// <summary>
        /// Second SetCurrentStatus shape: it is sanitized in the same way, but serverDescription
        /// has no default here, so callers must pass it, possibly as null.
        /// </summary>
        public Task SetCurrentStatus(bool keyIsDaita, string implementation, ServerDescription? serverDescription)
        {
            // Null is handled inside the ServerDescription sanitizer, so a missing description is
            // forwarded as null.
            SanitizeIdentifiableData(serverDescription);
            return _inner.SetCurrentStatus(keyIsDaita, implementation, serverDescription);
        }

        /// <summary>
        /// The remaining members are expression-bodied pass-throughs with no sanitizing, since none
        /// of them receive server objects.
        /// </summary>
        public void SetMeshnetCurrentState(bool isEnabled) => _inner.SetMeshnetCurrentState(isEnabled);
        /// <summary>
        /// These notification overloads add isSystemNotification to the shorter ones above and
        /// forward it unchanged.
        /// </summary>
        public void NotificationShowed(PopupType popupType, bool isSystemNotification, string itemName) => _inner.NotificationShowed(popupType, isSystemNotification, itemName);
        public void NotificationClosed(PopupType popupType, bool isSystemNotification, string itemName) => _inner.NotificationClosed(popupType, isSystemNotification, itemName);
        public void NotificationClicked(string itemName, PopupType popupType) => _inner.NotificationClicked(itemName, popupType);
        public void Notification(string state, PopupType popupType, string itemName, string itemValue, bool isSystemNotification) => _inner.Notification(state, popupType, itemName, itemValue, isSystemNotification);
        /// <summary>
        /// The combined request events forward the same four values as the Attempt and Success
        /// variants above.
        /// </summary>
        public void RequestServers(string apiHostName, int dnsResolutionTime, int eventDuration, ApiRequestParameters apiRequestParameters) => _inner.RequestServers(apiHostName, dnsResolutionTime, eventDuration, apiRequestParameters);
        public void RequestServersRecommendations(string apiHostName, int dnsResolutionTime, int eventDuration, ApiRequestParameters apiRequestParameters) => _inner.RequestServersRecommendations(apiHostName, dnsResolutionTime, eventDuration, apiRequestParameters);
        public void RequestCurrentUser(string apiHostName, int dnsResolutionTime, int eventDuration, ApiRequestParameters apiRequestParameters) => _inner.RequestCurrentUser(apiHostName, dnsResolutionTime, eventDuration, apiRequestParameters);
        public void RequestServiceCredentials(string apiHostName, int dnsResolutionTime, int eventDuration, ApiRequestParameters apiRequestParameters) => _inner.RequestServiceCredentials(apiHostName, dnsResolutionTime, eventDuration, apiRequestParameters);
        public void RequestTokenCreation(string apiHostName, int dnsResolutionTime, int eventDuration, ApiRequestParameters apiRequestParameters) => _inner.RequestTokenCreation(apiHostName, dnsResolutionTime, eventDuration, apiRequestParameters);
        public void RequestTokenRenew(string apiHostName, int dnsResolutionTime, int eventDuration, ApiRequestParameters apiRequestParameters) => _inner.RequestTokenRenew(apiHostName, dnsResolutionTime, eventDuration, apiRequestParameters);
        public void RequestUserServices(string apiHostName, int dnsResolutionTime, int eventDuration, ApiRequestParameters apiRequestParameters) => _inner.RequestUserServices(apiHostName, dnsResolutionTime, eventDuration, apiRequestParameters);
        /// <summary>
        /// The defaults for code, developerNote and arbitraryIntegerValue are declared here, so a
        /// caller that omits them sends these defaults to the inner implementation.
        /// </summary>
        public void CatchException(string message, string name, int code = 0, string developerNote = "", int arbitraryIntegerValue = 0) => _inner.CatchException(message, name, code, developerNote, arbitraryIntegerValue);
        /// <summary>
        /// LogLevel is written with its full global:: path, so the type does not depend on which of
        /// the many imported namespaces could also supply that name.
        /// </summary>
        public void Log(string message, global::FendaTo.BridaLia.Enums.LogLevel level) => _inner.Log(message, level);
        /// <summary>
        /// errorCode defaults to 0 in both LogInfo and LogError and is forwarded as given.
        /// </summary>
        public void LogInfo(string message, int errorCode = 0) => _inner.LogInfo(message, errorCode);
        public void LogError(string message, int errorCode = 0) => _inner.LogError(message, errorCode);
    }
}
