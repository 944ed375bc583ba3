/*
 * Asks the user whether to pause auto-connect and suspends it when they agree.
 * AskToPauseAutoConnect shows no dialog and returns None when the network is not auto-connectable
 * or ShouldUntrustWifi is true. Otherwise it shows a yes/no dialog and maps its result to Yes or
 * No. ShowDisableAutoConnectOnUntrustedMessage calls it, pauses auto-connect on Yes, and turns the
 * answer into a bool.
 */
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Resources;
using LorbeRel.Application.Localization.Extensions;
using System.Threading.Tasks;

namespace LorbeRel.Application.Services.AutoConnect;

public class AutoConnectOnUntrustedWifiMessageBoxes : IAutoConnectOnUntrustedWifiMessageBoxes
{
    private readonly IAutoConnectResolver _autoConnectResolver;
    private readonly IAutoConnectSettingManager _autoConnectSettingManager;
    private readonly IMessageBoxesHandler _messageBoxesHandler;

    public AutoConnectOnUntrustedWifiMessageBoxes(IAutoConnectResolver autoConnectResolver,
        IAutoConnectSettingManager autoConnectSettingManager,
        IMessageBoxesHandler messageBoxesHandler)
    {
        _autoConnectResolver = autoConnectResolver;
        _autoConnectSettingManager = autoConnectSettingManager;
        _messageBoxesHandler = messageBoxesHandler;
    }

    /// <summary>
    /// Returns true only for No. Yes (auto-connect was suspended) and None (no dialog shown) both
    /// give false.
    /// </summary>
    public async Task<bool> ShowDisableAutoConnectOnUntrustedMessage(ConnectionSource? formReference = null)
    {
        var result = await AskToPauseAutoConnect(formReference);

        if (result == PauseAutoConnectAnswer.Yes)
        {
            PauseAutoConnect();
        }

        return result is PauseAutoConnectAnswer.No;
    }

    public async Task<PauseAutoConnectAnswer> AskToPauseAutoConnect(ConnectionSource? formReference = null)
    {
        // Short-circuits: ShouldUntrustWifi is awaited only after IsNetworkAutoConnectable has
        // returned true.
        if (!await _autoConnectResolver.IsNetworkAutoConnectable() || await _autoConnectResolver.ShouldUntrustWifi())
        {
            return PauseAutoConnectAnswer.None;
        }

        // A true dialog result means the pause button was chosen and maps to Yes. False maps to
        // No.
        return await _messageBoxesHandler.ShowYesNoDialog(
            TranslationKeys.PauseAutoConnectQuestion.GetEnumValue(),
            TranslationKeys.AutoConnectInfoReconnect.GetEnumValue(),
            TranslationKeys.PauseAutoConnect.GetEnumValue(),
            TranslationKeys.Cancel.GetEnumValue(), true, false, "auto_connect_disconnect", formReference)
            ? PauseAutoConnectAnswer.Yes
            : PauseAutoConnectAnswer.No;
    }

    public void PauseAutoConnect()
    {
        _autoConnectSettingManager.SuspendAutoConnect();
    }
}
