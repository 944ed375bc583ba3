/*
 * Checks that a saved preferred location pointing at the dedicated IP group still matches what the
 * user owns, and repairs it when it does not. EnsureSettingsAreValid reads the saved query,
 * rewrites it through VpnServerQueryBuilder, awaits a dialog, and then publishes
 * PreferredLocationQueryChanged. The dialog helpers turn the user's choice into further events,
 * such as opening the dedicated IP settings page.
 */
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.DedicatedIp;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedIP;
using BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.PreferredLocation;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using LorbeRel.Application.Localization.Extensions;
using System;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Messages.DedicatedIp;

namespace LorbeRel.Application.Services.Settings;

public class PreferredLocationDedicatedIpSettingsResetter : IPreferredLocationDedicatedIpSettingsResetter
{
    private readonly IUserDedicatedIpProvider _userDedicatedIpProvider;
    private readonly IPreferredLocationPersistedSettings _preferredLocationPersistedSettings;
    private readonly IMessageBoxesHandler _messageBoxHandler;
    private readonly IEventFacade _eventFacade;


    public PreferredLocationDedicatedIpSettingsResetter(
        IUserDedicatedIpProvider userDedicatedIpProvider,
        IPreferredLocationPersistedSettings preferredLocationPersistedSettings,
        IMessageBoxesHandler messageBoxHandler,
        IEventFacade eventFacade)
    {
        _userDedicatedIpProvider = userDedicatedIpProvider;
        _preferredLocationPersistedSettings = preferredLocationPersistedSettings;
        _messageBoxHandler = messageBoxHandler;
        _eventFacade = eventFacade;
    }

    public async Task EnsureSettingsAreValid()
    {
        var query = await _preferredLocationPersistedSettings.GetPreferredLocationQuery();

        bool isDedicatedIpRegionSelected = query.ServerGroup == ServerGroup.DedicatedIp;
        // A null server list counts as no match, so a missing list is treated like a selected
        // server the user does not own.
        bool isDedicatedIpServerSelected = _userDedicatedIpProvider.UserDedicatedIpServers?.Any(s => s.Id == query.SpecificServerID) ?? false;
        bool userHasSubscription = _userDedicatedIpProvider.UserHasDedicatedIpServiceSubscription;

        bool isPreferredLocationUpdated = false;

        // There is nothing to repair when another group is chosen, or when the chosen server is
        // one of the user's own and the subscription is active.
        if (!isDedicatedIpRegionSelected ||
            (isDedicatedIpServerSelected && userHasSubscription))
        {
            return;
        }

        // Without dedicated IPs or an active subscription, the group falls back to all countries
        // with no specific server, and then the user is offered a purchase.
        if (!_userDedicatedIpProvider.UserHasDedicatedIps || !userHasSubscription)
        {
            var updatedQueryRegion = new VpnServerQueryBuilder(query).OfServerGroup(ServerGroup.AllCountries).InSpecificServer(null);
            _preferredLocationPersistedSettings.SetPreferredLocationQuery(updatedQueryRegion.Build());

            isPreferredLocationUpdated = true;

            await PromptUpsell();
        }
        else if (_userDedicatedIpProvider.UserHasDedicatedIps && !isDedicatedIpServerSelected)
        {
            // The user still owns dedicated IPs but a different server was saved, so the first
            // owned server replaces it; a null server list leaves the specific server empty.
            var updatedQuery = new VpnServerQueryBuilder(query)
                .InSpecificServer(_userDedicatedIpProvider.UserDedicatedIpServers?.First()?.Id);

            _preferredLocationPersistedSettings.SetPreferredLocationQuery(updatedQuery.Build());

            isPreferredLocationUpdated = true;

            await PromptSettingsChanged();
        }

        // This is published only after the awaited dialog has closed, so listeners see the change
        // after the user has answered.
        if (isPreferredLocationUpdated)
        {
            await _eventFacade.PublishAsync(new PreferredLocationQueryChanged());
        }
    }

    /// <summary>
    /// Accepting publishes the buy-button event; declining or dismissing opens the dedicated IP
    /// settings page instead.
    /// </summary>
    private async Task PromptUpsell()
    {
        bool accepted = await ShowUpsellDialog();

        if (accepted)
        {
            await _eventFacade.PublishAsync(new DedicatedIpBuyButtonClicked());
        }
        else
        {
            var request = new OpenSettings(SettingType.DedicatedIp, string.Empty);
            await _eventFacade.PublishAsync(request);
        }
    }

    private async Task<bool> ShowUpsellDialog()
    {
        bool? dialogResult = await _messageBoxHandler.ShowYesCancelDialog(
            TranslationKeys.DedicatedIpUpsellTitle.GetEnumValue(),
            TranslationKeys.DedicatedIpUpsellMessage.GetEnumValue(),
            TranslationKeys.DedicatedIpUpsellAcceptButton.GetEnumValue(),
            TranslationKeys.DedicatedIpUpsellCancelButton.GetEnumValue()
        );

        // A dismissed dialog returns null, which counts as declining.
        return dialogResult ?? false;
    }

    /// <summary>
    /// Unlike the upsell, declining here publishes nothing; only acceptance opens the dedicated IP
    /// settings page.
    /// </summary>
    private async Task PromptSettingsChanged()
    {
        bool goToSettings = await ShowSettingsUpdatedDialog();

        if (goToSettings)
        {
            var request = new OpenSettings(SettingType.DedicatedIp, string.Empty);
            await _eventFacade.PublishAsync(request);
        }
    }

    private async Task<bool> ShowSettingsUpdatedDialog()
    {
        bool? dialogResult = await _messageBoxHandler.ShowYesCancelDialog(
            TranslationKeys.DedicatedIpSettingsUpdatedTitle.GetEnumValue(),
            TranslationKeys.DedicatedIpSettingsUpdatedMessage.GetEnumValue(),
            TranslationKeys.DedicatedIpSettingsUpdatedAcceptButton.GetEnumValue(),
            TranslationKeys.DedicatedIpSettingsUpdatedCancelButton.GetEnumValue()
        );

        return dialogResult ?? false;
    }
}
