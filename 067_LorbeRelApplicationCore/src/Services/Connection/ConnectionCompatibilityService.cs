using MediatR;
using System;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Messages.Popups;
using LorbeRel.Application.Core.Services.Theming;
using LorbeRel.Application.Core.ViewModels.Dialog;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Messages;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Deprecation;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Core.Messages.Map;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Messages.Tray;
using LorbeRel.Core.Models.Notifications.Meshnet.Demander.TemporaryDisable;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.EventFacade.Infrastructure;

#nullable enable

namespace LorbeRel.Application.Core.Services.Connection;

// Found before 067's same-named TranslationKeysExtensions, so GetValue and GetTranslation bind to 036's.
using LorbeRel.Core.Extensions;

public class ConnectionCompatibilityService : IConnectionCompatibilityService
{
    private readonly ILog _log = LogProvider.GetCurrentClassLogger();

    private readonly IEventFacade _eventFacade;
    private readonly IAppSettingsManager _settingsManager;
    private readonly IConnectionConfigFacade _connectionConfig;
    private readonly IMessageBoxesHandler _messageBoxesHandler;
    private readonly IConnectionPermissionChecker _connectionPermissionChecker;
    private readonly IMediator _mediator;
    private readonly IThemeManager _themeManager;
    private readonly IAppDeprecationService _appDeprecationService;
    private readonly global::LorbeRel.Application.UIServices.Navigation.Dialog.IDialogService _dialogService;

    public ConnectionCompatibilityService(IEventFacade eventFacade,
        IAppSettingsManager settingsManager,
        IConnectionConfigFacade connectionConfig,
        IMessageBoxesHandler messageBoxesHandler,
        IConnectionPermissionChecker connectionPermissionChecker,
        IMediator mediator,
        IThemeManager themeManager,
        IAppDeprecationService appDeprecationService,
        global::LorbeRel.Application.UIServices.Navigation.Dialog.IDialogService dialogService)
    {
        _eventFacade = eventFacade;
        _settingsManager = settingsManager;
        _connectionConfig = connectionConfig;
        _messageBoxesHandler = messageBoxesHandler;
        _connectionPermissionChecker = connectionPermissionChecker;
        _mediator = mediator;
        _themeManager = themeManager;
        _appDeprecationService = appDeprecationService;
        _dialogService = dialogService;
    }

    /// <summary>
    /// Returns true when the connection may proceed. The Meshnet conflict is handled before any
    /// protocol check, so once the user agrees to disable Meshnet the method returns true without
    /// checking the protocol. Snooze skips only the final protocol prompt.
    /// </summary>
    public async Task<bool> ResolveConnectionCompatibilites(ServerGroup serverGroup, bool snooze)
    {
        if (!await UserIsAllowedToConnect())
        {
            return false;
        }

        // Protocols the group supports, used for both the MeshnetUdp check and the final check of
        // the configured protocol.
        var protocols = serverGroup.ServerGroupToProtocols();
        var settingsConnectionProtocol = await _connectionConfig.GetConnectionProtocol();
        var settingsVpnProtocol = await _connectionConfig.GetVpnProtocol();

        // Meshnet is on and the group lacks MeshnetUdp, so the user must agree to disable Meshnet.
        // If they decline, the method asks auto-connect to turn off and returns false.
        if (_settingsManager.Get().IsMeshnetEnabled && !protocols.Contains(VpnProtocol.MeshnetUdp))
        {
            if (await PromptUserTemporaryDisableMeshnet())
            {
                return true;
            }

            _eventFacade.PublishAndForget(new AutoConnectTurnOffRequested("Meshnet temporary disable declined"));
            return false;
        }

        // A direct connection setting passes without any protocol check.
        if (settingsConnectionProtocol == ConnectionProtocol.DirectConnection)
        {
            return true;
        }

        if (ValidateObfuscatedConfiguration(serverGroup, settingsVpnProtocol))
        {
            return true;
        }

        // Skipped when snooze is true. The dialog's answer only decides whether to go on, and no
        // protocol setting is written here; ResolveConnectionProtocol later picks one of the
        // group's protocols instead.
        if (!snooze && !protocols.Contains(settingsVpnProtocol))
        {
            if (!await ChangeProtocolForConnection())
            {
                _eventFacade.PublishAndForget(new AutoConnectTurnOffRequested("Connection protocol change declined"));
                return false;
            }
        }

        return true;
    }

    public async Task<VpnProtocol> ResolveConnectionProtocol(ServerGroup serverGroup)
    {
        var settingsVpnProtocol = await _connectionConfig.GetVpnProtocol();
        var availableProtocols = serverGroup.ServerGroupToProtocols();

        if (ValidateObfuscatedConfiguration(serverGroup, settingsVpnProtocol))
        {
            if (settingsVpnProtocol == VpnProtocol.Nlnd)
            {
                LogConnectionProtocolChange(settingsVpnProtocol, VpnProtocol.Obfuscated);
                return VpnProtocol.Obfuscated;
            }
            if (settingsVpnProtocol == VpnProtocol.NlnTcp)
            {
                LogConnectionProtocolChange(settingsVpnProtocol, VpnProtocol.ObfuscatedTcp);
                return VpnProtocol.ObfuscatedTcp;
            }
        }

        // If the group lists no protocols, FirstOrDefault returns the enum's default value, which
        // is then logged and returned.
        if (!availableProtocols.Contains(settingsVpnProtocol))
        {
            var protocol = availableProtocols.FirstOrDefault();
            LogConnectionProtocolChange(settingsVpnProtocol, protocol);
            return protocol;
        }

        _log.Info("Connection Protocol used from settings: " + settingsVpnProtocol.GetDescription());
        return settingsVpnProtocol;
    }

    // left commented: nothing calls it, and no part holds the ShowUntrustCurrentWifi request
    // or the UntrustCurrentWifi message of that older untrusted Wi-Fi prompt.
    // /// <summary>
    // /// Returns false when the user chooses to untrust the current Wi-Fi, which stops this
    // /// connection.
    // /// </summary>
    // public async Task<bool> ResolveUntrustWifi()
    // {
    //     var untrustCurrentWifi = await _mediator.Send(new ShowUntrustCurrentWifi());
    //
    //     if (untrustCurrentWifi)
    //     {
    //         _eventFacade.Publish(new UntrustCurrentWifi()).SafeIgnore();
    //         return false;
    //     }
    //
    //     return true;
    // }

    private void LogConnectionProtocolChange(VpnProtocol from, VpnProtocol to)
    {
        _log.Info($"Connection Protocol changed to {to.GetDescription()}, was changed from {from.GetDescription()}");
    }

    /// <summary>
    /// Completes synchronously. When the IsMeshnetTurnOffByConnection setting is set, it publishes
    /// MeshnetEnableFromApi without awaiting it.
    /// </summary>
    public Task ResolveFeatureTurnOffByDialogs()
    {
        if (_settingsManager.Get().IsMeshnetTurnOffByConnection)
        {
            _eventFacade.Publish(new MeshnetEnableFromApi()).SafeIgnore();
        }

        return Task.CompletedTask;
    }

    private bool ValidateObfuscatedConfiguration(ServerGroup serverGroup, VpnProtocol settingsVpnProtocol)
    {
        return serverGroup == ServerGroup.Obfuscated
            && (settingsVpnProtocol == VpnProtocol.NlnTcp || settingsVpnProtocol == VpnProtocol.Nlnd);
    }

    /// <summary>
    /// The deprecation check runs first, and when it reports true the user is blocked before any
    /// login or subscription check.
    /// </summary>
    private async Task<bool> UserIsAllowedToConnect()
    {
        if (await _appDeprecationService.DeprecationCheck())
            return false;

        return await CheckIfUserIsAllowedToConnect();
    }

    private async Task<bool> DisableMeshnetOnProtocolChangeConfirmed()
    {
        // A null dialog result counts as declined, as it does in ChangeProtocolForConnection.
        return await _messageBoxesHandler.ShowYesCancelDialog(TranslationKeys.TranslationKeyMeshnetDisableMeshnetNow.GetValue(),
                                                              TranslationKeys.TranslationKeyMeshnetDialogERR_TEMP_DISABLE_FEATURE_RESTRICTED.GetValue(),
                                                              TranslationKeys.TranslationKeyMeshnetDialogERR_TEMP_DISABLE_FEATURE_RESTRICTED_CTA.GetValue(),
                                                              TranslationKeys.TranslationKeyCancel.GetValue(),
                                                              true) ?? false;
    }

    private async Task<bool> ChangeProtocolForConnection()
    {
        return await _messageBoxesHandler.ShowYesCancelDialog(TranslationKeys.TranslationKeyChangeProtocolConnectionRestricted.GetValue(),
                                                              TranslationKeys.TranslationKeyMeshtnetChangeProtocolConnectionRestrictedDescription.GetValue(),
                                                              TranslationKeys.TranslationKeyMeshnetDialogERR_TEMP_DISABLE_FEATURE_RESTRICTED_CTA.GetValue(),
                                                              TranslationKeys.TranslationKeyChangeProtocolConnectionRestrictedCancel.GetValue(),
                                                              false) ?? false;
    }

    /// <summary>
    /// Publishes the shown event before the dialog. It then publishes either the cancel event, or
    /// the confirm event followed by MeshnetDisableFromApi. True means a Meshnet disable was
    /// requested.
    /// </summary>
    private async Task<bool> PromptUserTemporaryDisableMeshnet()
    {
        _eventFacade.Publish(new MeshnetTemporaryDisableShown()).SafeIgnore();
        if (!await DisableMeshnetOnProtocolChangeConfirmed())
        {
            _eventFacade.Publish(new MeshnetTemporaryDisableCancelClicked()).SafeIgnore();
            return false;
        }

        _eventFacade.Publish(new MeshnetTemporaryDisableConfirmClicked()).SafeIgnore();
        _eventFacade.Publish(new MeshnetDisableFromApi()).SafeIgnore();
        return true;
    }

    /// <summary>
    /// Checks login, then never-subscribed, then connect permission, and stops at the first
    /// failure. Each failure brings the shell forward. The two subscription failures also request
    /// the map and open a modal that is not awaited, so false comes back while the dialog may still
    /// be open.
    /// </summary>
    private async Task<bool> CheckIfUserIsAllowedToConnect()
    {
        if (!_connectionPermissionChecker.IsUserLoggedIn())
        {
            await ShowShellView();
            return false;
        }

        if (_connectionPermissionChecker.IsNeverSubscribedUser())
        {
            await ShowShellView();
            await _eventFacade.PublishOnUIThreadAsync(new MapRequestMessage());

            _dialogService.ShowModal(new NeverSubscribedUserViewModel(_eventFacade, _themeManager)).SafeIgnore();
            return false;
        }

        if (!await _connectionPermissionChecker.IsUserAllowedToConnect())
        {
            await ShowShellView();
            await _eventFacade.PublishOnUIThreadAsync(new MapRequestMessage());

            // The not-subscribed dialog also gets the user's email from the permission checker.
            _dialogService.ShowModal(new NotSubscribedUserViewModel(_eventFacade, _themeManager, _connectionPermissionChecker.GetUsersEmail())).SafeIgnore();
            return false;
        }

        return true;
    }

    /// <summary>
    /// Closes the tray before showing the shell, with each step awaited on the UI thread so they
    /// happen in that order.
    /// </summary>
    private async Task ShowShellView()
    {
        await _eventFacade.PublishOnUIThreadAsync(new global::LorbeRel.Core.Messages.Tray.CloseTray());
        await _eventFacade.PublishOnUIThreadAsync(new global::LorbeRel.Core.Messages.Tray.ShowShell());
    }
}
