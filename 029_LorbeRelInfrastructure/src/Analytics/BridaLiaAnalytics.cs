/*
 * Maps the app's analytics interface onto the library's event objects, which are created once per
 * instance, together with the current-state context passed in. Nullable strings are turned into
 * empty strings before any library call, and the connection-duration slot gets 0 wherever the
 * caller has no duration. Many interface calls collapse onto fewer library calls. All four
 * outcomes of a server-list or recommendation request send the same request event, clicks of every
 * kind differ only in their UIItemType, and developer context of any type is sent as
 * invariant-culture text.
 */
using System;
using System.Threading.Tasks;
using BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;
using FendaTo.BridaLia;
using FendaTo.BridaLia.Enums;
using FendaTo.BridaLia.Models;
using FendaTo.Core.Enums;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Servers;
using moose.bridalia;
using LogLevel = FendaTo.BridaLia.Enums.LogLevel;
using SettingsDto = LorbeRel.Core.Models.Settings.SettingsDto;

namespace LorbeRel.Infrastructure.Analytics;

/// <summary>
/// The app's analytics events, sent through the analytics library's event wrappers: service quality
/// events (connect, disconnect, sign-in, API requests, Meshnet), user interface events, the
/// library's logger and developer events, and its current-state context. The library's events carry
/// no exception codes, recommendation ids or retry metadata, so those arguments are not sent; calls
/// with nothing to send in the library (DAITA status, settings snapshot, retry counts, no-net status,
/// developer context of other than text) send nothing.
/// </summary>
public class BridaLiaAnalytics : IBridaLiaAnalytics
{
    /// <summary>
    /// Only the context is injected; these wrappers are created here and reused for every call on
    /// this instance.
    /// </summary>
    private readonly ServiceQualityEvents _serviceQuality = new();
    private readonly BridaLiaUiEvents _uiEvents = new();
    private readonly BridaLiaAnalyticsLogger _logger = new();
    private readonly BridaLiaDeveloperEvents _developerEvents = new();
    private readonly BridaLiaContext _context;

    public BridaLiaAnalytics(BridaLiaContext context)
    {
        _context = context;
    }

    /// <summary>
    /// The VPN connect events all put OptionalBool.None first and 0 in the connection-duration
    /// slot; among the VPN calls, only disconnect success and pause pass a real duration.
    /// </summary>
    public void ConnectToVpnAttempt(string funnel, int eventDuration, EventTrigger trigger, ServerInfo serverInfo, ServerPickerExceptionCode exceptionCode, Guid recommendationUuid) =>
        _serviceQuality.ConnectToVpnAttempt(OptionalBool.None, funnel ?? string.Empty, 0, eventDuration, trigger, serverInfo);

    /// <summary>
    /// Same event as the funnel overload above, sent with an empty funnel string.
    /// </summary>
    public void ConnectToVpnAttempt(int eventDuration, EventTrigger trigger, ServerInfo serverInfo) =>
        _serviceQuality.ConnectToVpnAttempt(OptionalBool.None, string.Empty, 0, eventDuration, trigger, serverInfo);

    public void ConnectToVpnSuccess(string funnel, int eventDuration, EventTrigger trigger, ServerInfo serverInfo, Guid recommendationUuid) =>
        _serviceQuality.ConnectToVpnSuccess(OptionalBool.None, funnel ?? string.Empty, 0, eventDuration, trigger, serverInfo);

    public void ConnectToVpnSuccess(int eventDuration, EventTrigger trigger, ServerInfo serverInfo) =>
        _serviceQuality.ConnectToVpnSuccess(OptionalBool.None, string.Empty, 0, eventDuration, trigger, serverInfo);

    public void ConnectToVpnUserInterrupt(string funnel, int eventDuration, EventTrigger trigger, ServerInfo serverInfo, Guid recommendationUuid) =>
        _serviceQuality.ConnectToVpnUserInterrupt(OptionalBool.None, funnel ?? string.Empty, 0, eventDuration, trigger, serverInfo);

    public void ConnectToVpnUserInterrupt(int eventDuration, EventTrigger trigger, ServerInfo serverInfo) =>
        _serviceQuality.ConnectToVpnUserInterrupt(OptionalBool.None, string.Empty, 0, eventDuration, trigger, serverInfo);

    /// <summary>
    /// The three runtime-exception overloads differ only in the exception code's enum type and send
    /// the identical event, so the library cannot tell which kind of code arrived.
    /// </summary>
    public void ConnectToVpnRuntimeException(string funnel, int eventDuration, EventTrigger trigger, ServerInfo serverInfo, ServerSideExceptionCode exceptionCode, Guid recommendationUuid) =>
        _serviceQuality.ConnectToVpnRunTimeException(OptionalBool.None, funnel ?? string.Empty, 0, eventDuration, trigger, serverInfo);

    public void ConnectToVpnRuntimeException(string funnel, int eventDuration, EventTrigger trigger, ServerInfo serverInfo, OpenVpnExceptionCode exceptionCode, Guid recommendationUuid) =>
        _serviceQuality.ConnectToVpnRunTimeException(OptionalBool.None, funnel ?? string.Empty, 0, eventDuration, trigger, serverInfo);

    public void ConnectToVpnRuntimeException(string funnel, int eventDuration, EventTrigger trigger, ServerInfo serverInfo, TelioExceptionCode exceptionCode, Guid recommendationUuid) =>
        _serviceQuality.ConnectToVpnRunTimeException(OptionalBool.None, funnel ?? string.Empty, 0, eventDuration, trigger, serverInfo);

    /// <summary>
    /// The overload without a funnel sends an empty one and otherwise matches the overloads above.
    /// </summary>
    public void ConnectToVpnRunTimeException(int eventDuration, EventTrigger trigger, ServerInfo serverInfo) =>
        _serviceQuality.ConnectToVpnRunTimeException(OptionalBool.None, string.Empty, 0, eventDuration, trigger, serverInfo);

    public void DisconnectToVpnAttempt(int eventDuration, EventTrigger trigger, ServerInfo? serverInfo, Guid recommendationUuid = default)
    {
        // The library reads every server field, so an attempt without a server is not sent.
        if (serverInfo != null)
        {
            _serviceQuality.DisconnectToVpnAttempt(OptionalBool.None, string.Empty, 0, eventDuration, trigger, serverInfo);
        }
    }

    /// <summary>
    /// The one VPN disconnect that forwards a real funnel and connection duration, e.g.
    /// connectionDuration 300 reaches the duration slot, while the other disconnect calls send an
    /// empty funnel and 0.
    /// </summary>
    public void DisconnectToVpnSuccess(int eventDuration, int connectionDuration, EventTrigger trigger, ServerInfo serverInfo, string connectionFunnel = "", Guid recommendationUuid = default) =>
        _serviceQuality.DisconnectToVpnSuccess(OptionalBool.None, connectionFunnel ?? string.Empty, connectionDuration, eventDuration, trigger, serverInfo);

    public void DisconnectToVpnUserInterrupt(int eventDuration, EventTrigger trigger, ServerInfo serverInfo) =>
        _serviceQuality.DisconnectToVpnUserInterrupt(OptionalBool.None, string.Empty, 0, eventDuration, trigger, serverInfo);

    public void DisconnectToVpnRunTimeException(int eventDuration, EventTrigger trigger, ServerInfo serverInfo) =>
        _serviceQuality.DisconnectToVpnRunTimeException(OptionalBool.None, string.Empty, 0, eventDuration, trigger, serverInfo);

    /// <summary>
    /// A pause ends the connection for the user, so it goes out as a user-interrupted disconnect.
    /// </summary>
    public void PauseToVpnUserInterrupt(int eventDuration, ServerInfo serverInfo, EventTrigger trigger, int connectionDuration, string connectionFunnel) =>
        _serviceQuality.DisconnectToVpnUserInterrupt(OptionalBool.None, connectionFunnel ?? string.Empty, connectionDuration, eventDuration, trigger, serverInfo);

    /// <summary>
    /// The on-VPN flag is always written. The IP is written only when the VPN is on and a
    /// description is given, e.g. isVpnOn true with a null description still unsets every server
    /// field.
    /// </summary>
    public Task SetCurrentStatus(bool isVpnOn, ServerDescription? serverDescription = null)
    {
        _context.CurrentStateIsOnVpn(isVpnOn);
        if (!isVpnOn || serverDescription == null)
        {
            ClearCurrentServerContext();
        }
        else
        {
            // Only the IP is filled from the description; city, country, domain and group are left
            // as they were. Missing connect info gives an empty IP string rather than an unset
            // field.
            _context.CurrentStateServerIp(serverDescription.ServerConnectRelatedInfo?.Ip ?? string.Empty);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// The DAITA overload changes no context state and returns a finished task.
    /// </summary>
    public Task SetCurrentStatus(bool keyIsDaita, string implementation, ServerDescription? serverDescription) =>
        Task.CompletedTask;

    /// <summary>
    /// All five server fields are unset, even though SetCurrentStatus writes only the IP.
    /// </summary>
    public void ClearCurrentServerContext()
    {
        _context.UnsetCurrentStateServerCity();
        _context.UnsetCurrentStateServerCountry();
        _context.UnsetCurrentStateServerDomain();
        _context.UnsetCurrentStateServerGroup();
        _context.UnsetCurrentStateServerIp();
    }

    public void SetSettings(SettingsDto? settings = null)
    {
    }

    public void SetProtocolRetryMeta(bool isRetry, int protocolServerCount = 1)
    {
    }

    /// <summary>
    /// Meshnet state is not written to the context, so this call has no effect.
    /// </summary>
    public void SetMeshnetCurrentState(bool isEnabled)
    {
    }

    /// <summary>
    /// The colour theme is the only user preference this class writes to the context.
    /// </summary>
    public void UserPreferencesColorTheme(BridaliaColorTheme colorTheme) => _context.UserPreferencesColorTheme(colorTheme);

    /// <summary>
    /// value is sent as its ToString text, or as an empty string when null, e.g. a boolean true
    /// switch value goes out as True.
    /// </summary>
    public void ButtonClicked(string fromReference, string itemName, object? value = null) =>
        _uiEvents.ItemClicked(fromReference, itemName, UIItemType.Button, Text(value));

    public void HyperlinkClicked(string fromReference, string itemName, object? value = null) =>
        _uiEvents.ItemClicked(fromReference, itemName, UIItemType.Hyperlink, Text(value));

    public void SwitchClicked(string fromReference, string itemName, object? value = null) =>
        _uiEvents.ItemClicked(fromReference, itemName, UIItemType.Switch, Text(value));

    public void SliderClicked(string fromReference, string itemName, object? value = null) =>
        _uiEvents.ItemClicked(fromReference, itemName, UIItemType.Slider, Text(value));

    public void TabOrScreenClicked(string fromReference, string itemName, object? value = null) =>
        _uiEvents.ItemClicked(fromReference, itemName, UIItemType.TabOrScreen, Text(value));

    public void DropdownClicked(string fromReference, string itemName, object? value = null) =>
        _uiEvents.ItemClicked(fromReference, itemName, UIItemType.Dropdown, Text(value));

    public void TextBoxClicked(string fromReference, string itemName, object? value = null) =>
        _uiEvents.ItemClicked(fromReference, itemName, UIItemType.TextBox, Text(value));

    /// <summary>
    /// The only item event here that uses ItemShown rather than ItemClicked.
    /// </summary>
    public void TabOrScreenShown(string fromReference, string itemName, object? value = null) =>
        _uiEvents.ItemShown(fromReference, itemName, UIItemType.TabOrScreen, Text(value));

    /// <summary>
    /// Without the system flag the value is empty rather than in_app, so the library gets no origin
    /// marker.
    /// </summary>
    public void NotificationShowed(PopupType popupType, string itemName) =>
        _uiEvents.NotificationShowed(popupType, itemName, string.Empty);

    /// <summary>
    /// e.g. true sends the value system and false sends in_app.
    /// </summary>
    public void NotificationShowed(PopupType popupType, bool isSystemNotification, string itemName) =>
        _uiEvents.NotificationShowed(popupType, itemName, SystemNotificationValue(isSystemNotification));

    public void NotificationOpened(PopupType popupType, string itemName) =>
        _uiEvents.NotificationOpened(popupType, itemName, string.Empty);

    /// <summary>
    /// Closing is reported through the library's hidden event, and both close overloads use it.
    /// </summary>
    public void NotificationClosed(PopupType popupType, string itemName) =>
        _uiEvents.NotificationHidden(popupType, itemName, string.Empty);

    public void NotificationClosed(PopupType popupType, bool isSystemNotification, string itemName) =>
        _uiEvents.NotificationHidden(popupType, itemName, SystemNotificationValue(isSystemNotification));

    /// <summary>
    /// A click on a notification opens it.
    /// </summary>
    public void NotificationClicked(string itemName, PopupType popupType) =>
        _uiEvents.NotificationOpened(popupType, itemName, string.Empty);

    /// <summary>
    /// The state names the notification event: "show", "open" or "close" (any other state is sent
    /// as shown).
    /// </summary>
    public void Notification(string state, PopupType popupType, string itemName, string itemValue, bool isSystemNotification)
    {
        // The caller's own itemValue wins, and only a null or empty one is replaced by the origin
        // marker, e.g. itemValue "" with isSystemNotification false sends in_app.
        var value = string.IsNullOrEmpty(itemValue) ? SystemNotificationValue(isSystemNotification) : itemValue;
        // Matching ignores case, so "Opened" and "CLICK" both open; a null state reaches default
        // and is sent as shown.
        switch (state?.ToLowerInvariant())
        {
            case "open":
            case "opened":
            case "click":
            case "clicked":
                _uiEvents.NotificationOpened(popupType, itemName, value);
                break;
            case "close":
            case "closed":
            case "hide":
            case "hidden":
                _uiEvents.NotificationHidden(popupType, itemName, value);
                break;
            default:
                _uiEvents.NotificationShowed(popupType, itemName, value);
                break;
        }
    }

    /// <summary>
    /// Booleans go out as bool.TrueString or bool.FalseString, that is True or False.
    /// </summary>
    public void SetDeveloperEventContextBool(string path, bool value) =>
        _developerEvents.SetEventContextString(path, value ? bool.TrueString : bool.FalseString);

    /// <summary>
    /// Invariant culture fixes the decimal point, e.g. 1.5f is sent as 1.5 even where the user's
    /// culture writes 1,5.
    /// </summary>
    public void SetDeveloperEventContextFloat(string path, float value) =>
        _developerEvents.SetEventContextString(path, value.ToString(System.Globalization.CultureInfo.InvariantCulture));

    public void SetDeveloperEventContextInt(string path, int value) =>
        _developerEvents.SetEventContextString(path, value.ToString(System.Globalization.CultureInfo.InvariantCulture));

    public void SetDeveloperEventContextLong(string path, long value) =>
        _developerEvents.SetEventContextString(path, value.ToString(System.Globalization.CultureInfo.InvariantCulture));

    public void SetDeveloperEventContextString(string path, string value) =>
        _developerEvents.SetEventContextString(path, value ?? string.Empty);

    /// <summary>
    /// Attempts send the flow-altered flag as none, since there is no flag to report yet.
    /// </summary>
    public void LoginAttempt(int eventDuration, EventTrigger trigger) =>
        _serviceQuality.LoginAttempt(eventDuration, trigger, BridaliaOptBool.BridaliaOptBoolNone);

    /// <summary>
    /// loginFlowAltered is sent as a definite true or false, never none; the OptBool helper at the
    /// end does the mapping.
    /// </summary>
    public void LoginSuccess(int eventDuration, EventTrigger trigger, bool loginFlowAltered = false) =>
        _serviceQuality.LoginSuccess(eventDuration, trigger, OptBool(loginFlowAltered));

    public void LoginUserInterrupt(int eventDuration, EventTrigger trigger, LoginAndRegisterExceptionCode exceptionCode) =>
        _serviceQuality.LoginUserInterrupt(eventDuration, trigger, BridaliaOptBool.BridaliaOptBoolNone);

    /// <summary>
    /// Like success, a runtime exception reports the flow-altered flag as a definite true or false,
    /// and errorCode defaults to the enum's zero value.
    /// </summary>
    public void LoginRunTimeException(int eventDuration, EventTrigger trigger, LoginAndRegisterExceptionCode errorCode = default, bool loginFlowAltered = false) =>
        _serviceQuality.LoginRunTimeException(eventDuration, trigger, OptBool(loginFlowAltered));

    public void LogoutAttempt(int eventDuration, EventTrigger trigger) =>
        _serviceQuality.LogoutAttempt(eventDuration, trigger, BridaliaOptBool.BridaliaOptBoolNone);

    /// <summary>
    /// exceptionCode defaults to LogoutExceptionCode.None, and every logout event sends the flag as
    /// none.
    /// </summary>
    public void LogoutSuccess(int eventDuration, EventTrigger trigger, LogoutExceptionCode exceptionCode = LogoutExceptionCode.None) =>
        _serviceQuality.LogoutSuccess(eventDuration, trigger, BridaliaOptBool.BridaliaOptBoolNone);

    public void LogoutUserInterrupt(int eventDuration, EventTrigger trigger) =>
        _serviceQuality.LogoutUserInterrupt(eventDuration, trigger, BridaliaOptBool.BridaliaOptBoolNone);

    public void LogoutRunTimeException(int eventDuration, EventTrigger trigger) =>
        _serviceQuality.LogoutRunTimeException(eventDuration, trigger, BridaliaOptBool.BridaliaOptBoolNone);

    /// <summary>
    /// The register calls default trigger to EventTrigger.User, unlike the login calls, where the
    /// caller must pass it.
    /// </summary>
    public void RegisterAttempt(int eventDuration, EventTrigger trigger = EventTrigger.User) =>
        _serviceQuality.RegisterAttempt(eventDuration, trigger, BridaliaOptBool.BridaliaOptBoolNone);

    public void RegisterSuccess(int eventDuration, EventTrigger trigger = EventTrigger.User, bool registerFlowAltered = false) =>
        _serviceQuality.RegisterSuccess(eventDuration, trigger, OptBool(registerFlowAltered));

    public void RegisterUserInterrupt(int eventDuration, EventTrigger trigger, LoginAndRegisterExceptionCode exceptionCode) =>
        _serviceQuality.RegisterUserInterrupt(eventDuration, trigger, BridaliaOptBool.BridaliaOptBoolNone);

    public void RegisterRunTimeException(int eventDuration, EventTrigger trigger = EventTrigger.User, LoginAndRegisterExceptionCode errorCode = default, bool registerFlowAltered = false) =>
        _serviceQuality.RegisterRunTimeException(eventDuration, trigger, OptBool(registerFlowAltered));

    /// <summary>
    /// Declared nullable, but it always returns a completed task.
    /// </summary>
    public Task? SetCurrentRetryServerStatus(int count) => Task.CompletedTask;

    public void SendStatusNoNet(BridaliaNoNetDetectionMethod detectionMethod, BridaliaNoNetDetectionType detectionType, BridaliaNoNetStatus status)
    {
    }

    /// <summary>
    /// Every Meshnet call puts 0 first except disconnect success, which passes its real connection
    /// duration in that slot.
    /// </summary>
    public void ConnectToMeshnetDeviceAttempt(int eventDuration, EventTrigger trigger) =>
        _serviceQuality.ConnectToMeshnetDeviceAttempt(0, eventDuration, trigger);

    public void ConnectToMeshnetDeviceSuccess(int eventDuration, EventTrigger trigger) =>
        _serviceQuality.ConnectToMeshnetDeviceSuccess(0, eventDuration, trigger);

    public void ConnectToMeshnetDeviceUserInterrupt(int eventDuration, EventTrigger trigger) =>
        _serviceQuality.ConnectToMeshnetDeviceUserInterrupt(0, eventDuration, trigger);

    public void ConnectToMeshnetDeviceRunTimeException(int eventDuration, EventTrigger trigger) =>
        _serviceQuality.ConnectToMeshnetDeviceRuntimeException(0, eventDuration, trigger);

    public void DisconnectToMeshnetDeviceAttempt(int eventDuration, EventTrigger trigger) =>
        _serviceQuality.DisconnectFromMeshnetDeviceAttempt(0, eventDuration, trigger);

    /// <summary>
    /// Watch the parameter order: connectionDuration comes before eventDuration here, unlike the
    /// VPN disconnect success, where eventDuration comes first.
    /// </summary>
    public void DisconnectToMeshnetDeviceSuccess(int connectionDuration, int eventDuration, EventTrigger trigger) =>
        _serviceQuality.DisconnectFromMeshnetDeviceSuccess(connectionDuration, eventDuration, trigger);

    public void DisconnectToMeshnetDeviceUserInterrupt(int eventDuration, EventTrigger trigger) =>
        _serviceQuality.DisconnectFromMeshnetDeviceUserInterrupt(0, eventDuration, trigger);

    public void DisconnectToMeshnetDeviceRunTimeException(int eventDuration, EventTrigger trigger) =>
        _serviceQuality.DisconnectFromMeshnetDeviceRuntimeException(0, eventDuration, trigger);

    public void RequestServersSuccess(string apiHostName, int dnsResolutionTime, int eventDuration, ApiRequestParameters apiRequestParameters) =>
        RequestServers(apiHostName, dnsResolutionTime, eventDuration, apiRequestParameters);

    public void RequestServersRuntimeException(string apiHostName, int dnsResolutionTime, int eventDuration, ApiRequestParameters apiRequestParameters) =>
        RequestServers(apiHostName, dnsResolutionTime, eventDuration, apiRequestParameters);

    public void RequestServersUserInterrupt(string apiHostName, int dnsResolutionTime, int eventDuration, ApiRequestParameters apiRequestParameters) =>
        RequestServers(apiHostName, dnsResolutionTime, eventDuration, apiRequestParameters);

    public void RequestServersAttempt(string apiHostName, int dnsResolutionTime, int eventDuration, ApiRequestParameters apiRequestParameters) =>
        RequestServers(apiHostName, dnsResolutionTime, eventDuration, apiRequestParameters);

    public void RequestServersRecommendationsSuccess(string apiHostName, int dnsResolutionTime, int eventDuration, ApiRequestParameters apiRequestParameters) =>
        RequestServersRecommendations(apiHostName, dnsResolutionTime, eventDuration, apiRequestParameters);

    public void RequestServersRecommendationsRuntimeException(string apiHostName, int dnsResolutionTime, int eventDuration, ApiRequestParameters apiRequestParameters) =>
        RequestServersRecommendations(apiHostName, dnsResolutionTime, eventDuration, apiRequestParameters);

    public void RequestServersRecommendationsUserInterrupt(string apiHostName, int dnsResolutionTime, int eventDuration, ApiRequestParameters apiRequestParameters) =>
        RequestServersRecommendations(apiHostName, dnsResolutionTime, eventDuration, apiRequestParameters);

    public void RequestServersRecommendationsAttempt(string apiHostName, int dnsResolutionTime, int eventDuration, ApiRequestParameters apiRequestParameters) =>
        RequestServersRecommendations(apiHostName, dnsResolutionTime, eventDuration, apiRequestParameters);

    /// <summary>
    /// Every API request event is sent with EventTrigger.App, whatever started the request.
    /// </summary>
    public void RequestServers(string apiHostName, int dnsResolutionTime, int eventDuration, ApiRequestParameters apiRequestParameters) =>
        _serviceQuality.RequestServers(apiHostName, dnsResolutionTime, eventDuration, EventTrigger.App, apiRequestParameters);

    public void RequestServersRecommendations(string apiHostName, int dnsResolutionTime, int eventDuration, ApiRequestParameters apiRequestParameters) =>
        _serviceQuality.RequestServersRecommendations(apiHostName, dnsResolutionTime, eventDuration, EventTrigger.App, apiRequestParameters);

    public void RequestCurrentUser(string apiHostName, int dnsResolutionTime, int eventDuration, ApiRequestParameters apiRequestParameters) =>
        _serviceQuality.RequestCurrentUser(apiHostName, dnsResolutionTime, eventDuration, EventTrigger.App, apiRequestParameters);

    public void RequestServiceCredentials(string apiHostName, int dnsResolutionTime, int eventDuration, ApiRequestParameters apiRequestParameters) =>
        _serviceQuality.RequestServiceCredentials(apiHostName, dnsResolutionTime, eventDuration, EventTrigger.App, apiRequestParameters);

    public void RequestTokenCreation(string apiHostName, int dnsResolutionTime, int eventDuration, ApiRequestParameters apiRequestParameters) =>
        _serviceQuality.RequestTokenCreation(apiHostName, dnsResolutionTime, eventDuration, EventTrigger.App, apiRequestParameters);

    public void RequestTokenRenew(string apiHostName, int dnsResolutionTime, int eventDuration, ApiRequestParameters apiRequestParameters) =>
        _serviceQuality.RequestTokenRenew(apiHostName, dnsResolutionTime, eventDuration, EventTrigger.App, apiRequestParameters);

    public void RequestUserServices(string apiHostName, int dnsResolutionTime, int eventDuration, ApiRequestParameters apiRequestParameters) =>
        _serviceQuality.RequestUserServices(apiHostName, dnsResolutionTime, eventDuration, EventTrigger.App, apiRequestParameters);

    /// <summary>
    /// The library takes the arguments in another order, e.g. CatchException("timeout", "Http", 5)
    /// sends 0, 5, "", "timeout", "Http".
    /// </summary>
    public void CatchException(string message, string name, int code = 0, string developerNote = "", int arbitraryIntegerValue = 0) =>
        _developerEvents.ExceptionHandlingCatchException(arbitraryIntegerValue, code, developerNote ?? string.Empty, message ?? string.Empty, name ?? string.Empty);

    /// <summary>
    /// Developer log lines always send a fixed 0 as the library's leading integer.
    /// </summary>
    public void Log(string message, LogLevel level) =>
        _developerEvents.Log(0, level, message ?? string.Empty);

    /// <summary>
    /// LogInfo and LogError go through the logger wrapper rather than the developer events and pass
    /// errorCode first.
    /// </summary>
    public void LogInfo(string message, int errorCode = 0) => _logger.LogLevelInfo(errorCode, message ?? string.Empty);

    public void LogError(string message, int errorCode = 0) => _logger.LogLevelError(errorCode, message ?? string.Empty);

    private static string Text(object? value) => value?.ToString() ?? string.Empty;

    /// <summary>
    /// These two markers are the only notification values this class supplies itself.
    /// </summary>
    private static string SystemNotificationValue(bool isSystemNotification) =>
        isSystemNotification ? "system" : "in_app";

    /// <summary>
    /// Yields only the library's explicit true or false; the calls that send none pass
    /// BridaliaOptBoolNone directly.
    /// </summary>
    private static BridaliaOptBool OptBool(bool value) =>
        value ? BridaliaOptBool.BridaliaOptBoolTrue : BridaliaOptBool.BridaliaOptBoolFalse;
}
