/*
 * Checks the saved auto-connect server query against the user's dedicated IP access and repairs it
 * when the two no longer match. EnsureSettingsAreValid reads the query, the provider's server list
 * and the provider's subscription flags. It then does one of three things: leaves the query alone,
 * moves it back to the standard server group, or points it at the user's first dedicated IP
 * server. Each repair is saved before its dialog is shown. AutoConnectQueryChanged is published
 * only after that dialog and its follow-up event have finished.
 */
namespace LorbeRel.Application.Services.Settings;

using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Models.Servers;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.DedicatedIp;
using BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Settings;
using Resources;
using static LorbeRel.Application.Localization.Extensions.TranslationExtensions;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Messages.DedicatedIp;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Settings;

public class AutoConnectDedicatedIpSettingsResetter : IAutoConnectDedicatedIpSettingsResetter
{
    private readonly IUserDedicatedIpProvider _userDedicatedIpProvider;
    private readonly IAutoConnectPersistedSettings _autoConnectPersistedSettings;
    private readonly IMessageBoxesHandler _messageBoxHandler;
    private readonly IEventFacade _eventFacade;

    public AutoConnectDedicatedIpSettingsResetter(
        IUserDedicatedIpProvider userDedicatedIpProvider,
        IAutoConnectPersistedSettings autoConnectPersistedSettings,
        IMessageBoxesHandler messageBoxHandler,
        IEventFacade eventFacade)
    {
        _userDedicatedIpProvider = userDedicatedIpProvider;
        _autoConnectPersistedSettings = autoConnectPersistedSettings;
        _messageBoxHandler = messageBoxHandler;
        _eventFacade = eventFacade;
    }

    public async Task EnsureSettingsAreValid()
    {
        var query = _autoConnectPersistedSettings.GetAutoConnectServerQuery();
        var isDedicatedIp = query.ServerGroup == ServerGroup.DedicatedIP;
        // True only when the provider has a server list and one of its ids equals the query's
        // specific server id; a null list counts as false.
        var currentServerIsDedicatedIp = _userDedicatedIpProvider.UserDedicatedIpServers?
            .Any(s => s.Id == query.SpecificServerID) ?? false;
        var dedicatedIpServiceSubscriptionAvailable = _userDedicatedIpProvider.UserHasDedicatedIpServiceSubscription;

        // There is nothing to repair when the query is outside the dedicated IP group, or when its
        // server belongs to the user and the subscription is active.
        if (!isDedicatedIp || (currentServerIsDedicatedIp && dedicatedIpServiceSubscriptionAvailable) /* This means user has an active dedicated id service subscription (deprecated new dedicated ip) */)
        {
            return;
        }

        var settingsChanged = false;

        // Past the early return the query is always in the dedicated IP group. Without working
        // dedicated IPs or without the subscription, it falls back to the standard group with no
        // specific server, and the upsell dialog follows.
        if (!_userDedicatedIpProvider.UserHasDedicatedIps /* This means user has no functioning dedicated ip */ ||
            !dedicatedIpServiceSubscriptionAvailable /* This means user has no dedicated id service subscription (deprecated new dedicated ip) */)
        {
            var updatedQuery = new VpnServerQueryBuilder(query)
                .OfServerGroup(ServerGroup.Standard)
                .InSpecificServer(null);
            _autoConnectPersistedSettings.ChangeAutoConnectServerQuery(updatedQuery.Build());
            settingsChanged = true;

            await PromptUpsell();
        }
        else if (_userDedicatedIpProvider.UserHasDedicatedIps && !currentServerIsDedicatedIp /* This means user has lost access to current dedicated ip */)
        {
            var updatedQuery = new VpnServerQueryBuilder(query)
                .InSpecificServer(_userDedicatedIpProvider.UserDedicatedIpServers?.First().Id);
            _autoConnectPersistedSettings.ChangeAutoConnectServerQuery(updatedQuery.Build());
            settingsChanged = true;

            await PromptSettingsChanged();
        }

        // Published once, after whichever dialog ran, so listeners see the query that was already
        // saved.
        if (settingsChanged)
        {
            await _eventFacade.PublishAsync(new AutoConnectQueryChanged());
        }
    }

    /// <summary>
    /// Yes on the upsell dialog publishes the buy event; cancel or a dismissed dialog opens the
    /// settings page instead.
    /// </summary>
    private async Task PromptUpsell()
    {
        var isDialogResultYes = await ShowUpsellDialog();
        if (!isDialogResultYes)
        {
            await _eventFacade.PublishAsync(new OpenSettings(SettingType.Lorberel,
                                                             string.Empty));
            return;
        }
        await _eventFacade.PublishAsync(new DedicatedIpBuyButtonClicked());
    }

    private async Task<bool> ShowUpsellDialog()
    {
        // A null dialog result, such as a dismissed dialog, is treated as cancel.
        return await _messageBoxHandler.ShowYesCancelDialog(
            title: TranslationKeys.AutoConnectDedicatedIpLookupFailedTitle.GetEnumValue(),
            message: TranslationKeys.AutoConnectDedicatedIpLookupFailedDescription.GetEnumValue(),
            yesButtonText: TranslationKeys.AutoConnectDedicatedIpLookupFailedBuyButton.GetEnumValue(),
            cancelButtonText: TranslationKeys.AutoConnectDedicatedIpLookupFailedGoToSettingsButton.GetEnumValue()) ?? false;
    }

    /// <summary>
    /// Unlike the upsell, only Yes leads anywhere here, by opening the settings page; cancel or
    /// dismissal does nothing further.
    /// </summary>
    private async Task PromptSettingsChanged()
    {
        var isDialogResultYes = await ShowSettingsUpdatedDialog();
        if (isDialogResultYes)
        {
            OpenSettings openSettingsMessage = new(
                SettingType.Lorberel,
                string.Empty);
            await _eventFacade.PublishAsync(openSettingsMessage);
        }
    }

    private async Task<bool> ShowSettingsUpdatedDialog()
    {
        return await _messageBoxHandler.ShowYesCancelDialog(
            title: TranslationKeys.AutoConnectFixedDedicatedIpUpdatedTitle.GetEnumValue(),
            message: TranslationKeys.AutoConnectFixedDedicatedIpUpdatedDescription.GetEnumValue(),
            yesButtonText: TranslationKeys.AutoConnectFixedDedicatedIpUpdatedCta.GetEnumValue(),
            cancelButtonText: TranslationKeys.AutoConnectFixedDedicatedIpUpdatedCancel.GetEnumValue()) ?? false;
    }
}
