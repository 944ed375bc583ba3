/*
 * Owns the CyberSec (Threat Protection Lite) on/off setting and announces its state over the
 * in-process bus, the app context and the state registry. The constructor registers event, query
 * and command handlers and writes the first registry value; Dispose removes those same
 * registrations. A toggle saves the setting, publishes it, updates user preferences and the
 * registry, and then decides whether the VPN must reconnect, asking the user first. Two fields
 * remember what was last sent so that repeated values are not re-announced. An active Threat
 * Protection subscription overrides the setting: the feature is then reported off, and it is
 * switched off when the security context changes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Infrastructure.States;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.UserSession.Context;
using BrareVan.LorbeRel.Shell.Abstractions.Settings;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec;
using LorbeRel.Application.Localization.Extensions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.TPLite;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Core.Interfaces.MessageBoxes;
using GetCyberSecState = LorbeRel.Core.Interfaces.CyberSec.GetCyberSecState;
using CyberSecStateChangeRequested = LorbeRel.Core.Interfaces.CyberSec.CyberSecStateChangeRequested;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using BridaLia.Package.Interfaces;

#nullable enable
namespace LorbeRel.Application.Services.CyberSec;

public class CyberSecManager : ICyberSecManager, IEventHandler<VpnConnectionStateChanged>, IDisposable
{
    private readonly ILogger<CyberSecManager> _logger;
    private readonly ICurrentUser _currentUser;
    private readonly IAppSettings _settings;
    private readonly ILiteReconnectPromptService _liteReconnectPromptService;
    private readonly IMessageBoxesHandler _messageBoxHandler;
    private readonly IVpnConnectionStateService _vpnConnectionStateService;
    private readonly IEventFacade _eventFacade;
    private readonly IEventTarget _eventTarget;
    private readonly IEventSource _eventSource;
    private readonly ICommandTarget _commandTarget;
    private readonly IQuery _query;
    private readonly IQueryTarget _queryTarget;
    private readonly IBridaLiaContext _appContext;
    private readonly IStateRegistry _stateRegistry;
    /// <summary>
    /// Holds the last value sent as CyberSecActiveState. It is null until the first publish, so the
    /// first call always publishes.
    /// </summary>
    private bool? _activeCyberSecState;
    /// <summary>
    /// Holds the "On"/"Off" value last written to the registry. It starts as null, so the
    /// constructor's PublishState always writes once.
    /// </summary>
    private string? _lastPublishedState;

    public CyberSecManager(
        ILogger<CyberSecManager> logger,
        ICurrentUser currentUser,
        IAppSettings settings,
        ILiteReconnectPromptService liteReconnectPromptService,
        IMessageBoxesHandler messageBoxHandler,
        IVpnConnectionStateService vpnConnectionStateService,
        IEventFacade eventFacade,
        IEventTarget eventTarget,
        IEventSource eventSource,
        ICommandTarget commandTarget,
        IQuery query,
        IQueryTarget queryTarget,
        IBridaLiaContext appContext,
        IStateRegistry stateRegistry)
    {
        _logger = logger;
        _currentUser = currentUser;
        _settings = settings;
        _liteReconnectPromptService = liteReconnectPromptService;
        _messageBoxHandler = messageBoxHandler;
        _vpnConnectionStateService = vpnConnectionStateService;
        _eventFacade = eventFacade;
        _eventTarget = eventTarget;
        _eventSource = eventSource;
        _commandTarget = commandTarget;
        _query = query;
        _queryTarget = queryTarget;
        _appContext = appContext;
        _stateRegistry = stateRegistry;

        // Each registration here is undone in Dispose with the same handler. The overloaded Handle
        // methods are picked by the message type: CyberSecStateChangeRequested goes to the
        // two-argument overload, and GetCyberSecState goes to the query overload.
        _eventTarget.Subscribe<CyberSecStateChangeRequested>(Handle);
        _eventTarget.Subscribe<SecurityContextChanged>(OnSecurityContextChanged);
        _query.TryRegister<GetCyberSecState, bool>(Handle);
        _query.TryRegister<GetCyberSecSomeFeaturesOff, bool>(HandleSomeFeaturesOff);
        _queryTarget.Add<GetCyberSecActiveState, bool>(HandleCyberSecActiveState);
        _commandTarget.Add<ChangeCyberSecState>(HandleChangeCyberSecState);
        PublishState();
    }

    /// <inheritdoc/>
    public bool IsEnabled => IsEnabledForCurrentUser();

    private void Enable()
    {
        _settings.Save<SettingsDto>(s =>
        {
            s.CyberSec = true;
        });
    }

    private void Disable()
    {
        _settings.Save<SettingsDto>(s =>
        {
            s.CyberSec = false;
            // Disabling also empties the stored host list; Enable leaves hosts untouched.
            s.CyberSecHosts = [];
        });
    }

    /// <summary>
    /// Publishes the raw stored setting, which does not include the subscription override that
    /// IsEnabled applies.
    /// </summary>
    private Task TryPublishCyberSecState() =>
        _eventSource.Publish(new CyberSecState(_settings.Get<SettingsDto>().CyberSec), CancellationToken.None);

    public Task Handle(VpnConnectionStateChanged notification, CancellationToken token)
    {
        // The publish is not awaited, so the VPN event handler returns at once. An event is sent
        // only if the setting differs from the last value sent.
        TryPublishActiveCyberSecState(token).SafeIgnore(_logger);
        return Task.CompletedTask;
    }

    private async Task TryPublishActiveCyberSecState(CancellationToken ct)
    {
        var state = _settings.Get<SettingsDto>().CyberSec;

        // Example: the setting is true and the last value sent was true, so nothing is sent. After
        // a toggle to false, the next call sends false and records it.
        if (_activeCyberSecState == state)
        {
            return;
        }

        // The field is updated before the publish is awaited, so if the publish fails, the same
        // value is not sent again until the setting changes.
        _activeCyberSecState = state;

        await _eventSource.Publish(new CyberSecActiveState(state), ct).ConfigureAwait(false);
    }

    /// <summary>
    /// The setting is saved before any prompt. A false result means the user declined the
    /// reconnect, but the new setting is kept.
    /// </summary>
    public async Task<bool> TryEnable(bool protectPillarEnabled)
    {
        ToggleCyberSecState(true);
        return await TryToReconnect(DnsPopupType.On, protectPillarEnabled);
    }

    public async Task<bool> TryDisable(bool protectPillarEnabled)
    {
        ToggleCyberSecState(false);
        return await TryToReconnect(DnsPopupType.Off, protectPillarEnabled);
    }

    private void ToggleCyberSecState(bool enable)
    {
        if (enable)
        {
            Enable();
        }
        else
        {
            Disable();
        }

        TryPublishCyberSecState().SafeIgnore(_logger);
        SetThreatProtectionLiteUserPreferences();
        PublishState();
    }

    /// <summary>
    /// If no reconnect is needed, the active state is published at once and true is returned.
    /// Otherwise the user is asked: accepting sends a reconnect request and returns true, and
    /// declining returns false without publishing the active state here.
    /// </summary>
    private async Task<bool> TryToReconnect(DnsPopupType popupType, bool protectPillarEnabled)
    {
        if (!NeedReconnectToToggleCyberSec())
        {
            TryPublishActiveCyberSecState(CancellationToken.None)
                .SafeIgnore(_logger);
            return true;
        }

        if (await UserAcceptedLiteReconnectDemander(popupType, protectPillarEnabled).ConfigureAwait(false))
        {
            Reconnect();
            return true;
        }

        return false;
    }

    private bool NeedReconnectToToggleCyberSec()
    {
        // A missing ActiveServer counts as not an exit node. Example: the VPN is active on a
        // non-exit server, so a reconnect is needed. An inactive VPN, or one connected to an exit
        // node, needs none.
        var isOvpnConnectedToExitNode = _vpnConnectionStateService.ActiveServer?.ServerConnectRelatedInfo.IsExitNode ?? false;
        return _vpnConnectionStateService.IsActive && !isOvpnConnectedToExitNode;
    }

    /// <summary>
    /// Picks the enable or disable dialog texts; both variants use the same cancel-button key.
    /// </summary>
    private async Task<bool> UserAcceptedReconnectDemander(DnsPopupType popupType)
    {
        if (popupType == DnsPopupType.On)
        {
            return await UserAcceptedReconnectDemands(
                    TranslationKeys.EnableCyberSecDialogTitle.GetEnumValue(),
                    TranslationKeys.EnableCyberSecDialogMessage.GetEnumValue(),
                    TranslationKeys.DontChangeEnableCyberSec.GetEnumValue())
                .ConfigureAwait(false);
        }

        return await UserAcceptedReconnectDemands(
                TranslationKeys.DisableCyberSecDialogTitle.GetEnumValue(),
                TranslationKeys.DisableCyberSecDialogMessage.GetEnumValue(),
                TranslationKeys.DontChangeEnableCyberSec.GetEnumValue())
            .ConfigureAwait(false);
    }

    /// <summary>
    /// The confirm button is labelled Reconnect, and the dialog defaults to false (no reconnect).
    /// </summary>
    private async Task<bool> UserAcceptedReconnectDemands(string title, string message, string cancelButtonText) => await _messageBoxHandler
        .ShowYesNoDialog(
            title,
            message,
            TranslationKeys.Reconnect.GetEnumValue(),
            cancelButtonText,
            defaultValue: false,
            analyticsItemName: "reconnecting_to_vpn")
        .ConfigureAwait(false);

    /// <summary>
    /// With the protect pillar enabled, the dedicated lite prompt is shown instead, receiving true
    /// for an enable and false for a disable.
    /// </summary>
    private Task<bool> UserAcceptedLiteReconnectDemander(DnsPopupType popupType, bool protectPillarEnabled)
    {
        if (!protectPillarEnabled)
        {
            return UserAcceptedReconnectDemander(popupType);
        }

        return _liteReconnectPromptService.ShowLiteReconnectDialog(popupType == DnsPopupType.On);
    }

    /// <summary>
    /// Sends the reconnect request through the event facade without waiting for its outcome.
    /// </summary>
    public void Reconnect() =>
        _eventFacade.PublishAndForget(new LegacyReconnectRequested(VpnReconnectRequested.Default));

    /// <summary>
    /// Gives the same answer as IsEnabled.
    /// </summary>
    private Task<bool> Handle(GetCyberSecState c) => Task.FromResult(IsEnabledForCurrentUser());

    private Task<bool> HandleCyberSecActiveState(GetCyberSecActiveState state, CancellationToken token)
    {
        // Reports false whenever the subscription is active. Otherwise it returns the last value
        // sent as active state, or the stored setting if none has been sent yet.
        bool useActiveState = !_currentUser.IsThreatProtectionSubscriptionActive();
        return Task.FromResult(useActiveState && (_activeCyberSecState ?? _settings.Get<SettingsDto>().CyberSec));
    }

    private Task<bool> HandleSomeFeaturesOff(GetCyberSecSomeFeaturesOff request)
    {
        // Reports true exactly when the VPN is not active; no other condition is checked.
        return Task.FromResult(!_vpnConnectionStateService.IsActive);
    }

    private Task Handle(CyberSecStateChangeRequested message, CancellationToken ct)
    {
        // Routes bus requests to the same paths as the public TryEnable and TryDisable.
        if (!message.Enable)
        {
            return TryDisable(message.ProtectPillarEnabled);
        }

        return TryEnable(message.ProtectPillarEnabled);
    }

    /// <summary>
    /// The subscription wins: with it active, this reports false even when the stored setting is
    /// true.
    /// </summary>
    private bool IsEnabledForCurrentUser() =>
        !_currentUser.IsThreatProtectionSubscriptionActive() &&
        _settings.Get<SettingsDto>().CyberSec;

    private void SetThreatProtectionLiteUserPreferences()
    {
        // Failures are logged and swallowed, so the toggle still reaches PublishState.
        try
        {
            var state = _settings.Get<SettingsDto>().CyberSec;
            _appContext.UserPreferencesThreatProtectionLiteEnabled(state);
        }
        catch (Exception ex)
        {
            _logger.LogErrorReport(
                new ThreatProtectionLiteAnalyticsPreferencesException(
                    "Error while setting Threat Protection Lite user preferences.",
                    ex),
                "Failed to set Threat Protection Lite user preferences");
        }
    }

    /// <summary>
    /// Unlike TryEnable and TryDisable, the reconnect step is not awaited. The command completes
    /// before the dialog is answered, and its result is discarded.
    /// </summary>
    private Task HandleChangeCyberSecState(ChangeCyberSecState state, CancellationToken ct)
    {
        ToggleCyberSecState(state.Enable);
        TryToReconnect(state.Enable ? DnsPopupType.On : DnsPopupType.Off, state.ProtectPillarEnabled)
            .SafeIgnore(_logger);
        return Task.CompletedTask;
    }

    private Task OnSecurityContextChanged(SecurityContextChanged securityContextChanged, CancellationToken ct)
    {
        // When a subscription becomes active while the setting is on, the setting is turned off.
        // No CyberSecState or active-state event is sent here.
        if (_currentUser.IsThreatProtectionSubscriptionActive() &&
            _settings.Get<SettingsDto>().CyberSec)
        {
            _logger.LogInformation("Disabling CyberSec because Threat Protection subscription is active");
            Disable();
            SetThreatProtectionLiteUserPreferences();
        }

        // Runs on every security-context change, so the registry follows subscription changes even
        // when the setting itself was not touched.
        PublishState();
        return Task.CompletedTask;
    }

    private void PublishState()
    {
        // The value is derived with the subscription override applied, so the registry shows "Off"
        // for subscribers even when the setting is true.
        var state = IsEnabledForCurrentUser() ? "On" : "Off";
        if (state == _lastPublishedState)
        {
            return;
        }

        _lastPublishedState = state;
        _stateRegistry.Set("threatprotection.lite.enabled", state, true);
        _logger.LogDebug(
            "Threat Protection Lite state in registry changed to {State}",
            state);
    }

    /// <summary>
    /// Undoes each constructor registration; the registry value is left as it was.
    /// </summary>
    public void Dispose()
    {
        _eventTarget.Unsubscribe<CyberSecStateChangeRequested>(Handle);
        _eventTarget.Unsubscribe<SecurityContextChanged>(OnSecurityContextChanged);
        _query.Unregister<GetCyberSecState, bool>();
        _query.Unregister<GetCyberSecSomeFeaturesOff, bool>();
        _queryTarget.Remove<GetCyberSecActiveState, bool>();
        _commandTarget.Remove<ChangeCyberSecState>();
    }
}
