/*
 * Asks the user what to do about auto-connect when the current Wi-Fi is being untrusted, and
 * removes that Wi-Fi from the trusted list. It also works as a MediatR notification handler for
 * UntrustCurrentWifi messages. Both paths check the resolver first: the dialog appears only when
 * the network is auto-connectable and ShouldUntrustWifi is false, and untrusting happens only when
 * ShouldUntrustWifi is true.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.ViewModels.Settings.AutoConnect;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.TrustedWifi;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Models.Internet;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using IAutoConnectSettingManager = LorbeRel.Application.Core.ViewModels.Settings.AutoConnect.IAutoConnectSettingManager;

namespace LorbeRel.Application.Core.Services.AutoConnect;


public class AutoConnectOnUntrustedWifiMessageBoxes : IAutoConnectOnUntrustedWifiMessageBoxes, INotificationHandler<UntrustCurrentWifi>
{
    private readonly IAutoConnectResolver _autoConnectResolver;
    private readonly ITrustedWifiManager _trustedWifiManager;
    private readonly IAutoConnectSettingManager _autoConnectSettingManager;
    private readonly IMessageBoxesHandler _messageBoxesHandler;

    public event EventHandler AutoConnectDisabled;

    public AutoConnectOnUntrustedWifiMessageBoxes(ITrustedWifiManager trustedWifiManager, 
        IAutoConnectResolver autoConnectResolver,  IAutoConnectSettingManager autoConnectSettingManager,
        IMessageBoxesHandler messageBoxesHandler)
    {
        _autoConnectResolver = autoConnectResolver;
        _autoConnectSettingManager = autoConnectSettingManager;
        _trustedWifiManager = trustedWifiManager;
        _messageBoxesHandler = messageBoxesHandler;
    }

    /// <summary>
    /// Returns false without showing a dialog if the network is not auto-connectable or the Wi-Fi
    /// should be untrusted. Otherwise it returns the user's answer to the yes/no dialog.
    /// </summary>
    public async Task<bool> ShowDisableAutoConnectOnUntrustedMessage()
    {
        if (!_autoConnectResolver.IsNetworkAutoConnectable() || _autoConnectResolver.ShouldUntrustWifi())
        {
            return false;
        }

        var userAccepted = await _messageBoxesHandler.ShowYesNoDialog(
            TranslationKeys.AUTO_CONNECT_UNTRUST_TEXT.GetValue(),
            TranslationKeys.AUTO_CONNECT_UNTRUST_SUBTEXT.GetValue(),
            TranslationKeys.ALERT_UI_OK.GetValue(),
            TranslationKeys.ALERT_UI_CANCEL.GetValue(),
            true,
            true);
        
        // When the user declines, the current auto-connect types are passed to
        // SetMultipleAutoConnectType together with a new one-element AutoConnectType array.
        if (!userAccepted)
        {
            _autoConnectSettingManager.SetMultipleAutoConnectType(_autoConnectSettingManager.GetCurrentAutoConnectTypes(), new AutoConnectType[1]);
        }

        return userAccepted;
    }
    
    public Task UntrustCurrentWifi()
    {
        // The connected network's SSID is wrapped in a Wifi and untrusted only when the resolver
        // allows it. Otherwise the call does nothing.
        if (_autoConnectResolver.ShouldUntrustWifi())
        {
            _trustedWifiManager.UntrustWifi(new Wifi(_trustedWifiManager.GetConnectedWifiNetworkSSID()));
        }
        return Task.CompletedTask;
    }

    /// <summary>
    /// The MediatR entry point delegates to UntrustCurrentWifi, ignores the cancellation token and
    /// returns an already completed task.
    /// </summary>
    public Task Handle(UntrustCurrentWifi notification, CancellationToken cancellationToken)
    {
        return UntrustCurrentWifi();
    }
}
