/*
 * Applies changes to the auto-connect selection while keeping it consistent with the connection
 * protocol and the preferred location. It also handles turn-off requests and connection-panel
 * requests. Every change to the selection ends in SetMultipleAutoConnectType. That method stops
 * the auto-connector for Off. For any other selection it checks whether the protocol can reach the
 * preferred location and, on a mismatch, shows a prompt. Accepting the prompt switches the
 * protocol to Automatic. Declining it re-enters SetMultipleAutoConnectType with [Off], which skips
 * the check, so the recursion ends after one level.
 */
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Services;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.Services.AutoConnect;

public class AutoConnectSettingManager : IAutoConnectSettingManager,
    IEventHandler<AutoConnectTurnOffRequested>,
    IEventHandler<AutoConnectFromConnectionPanelRequested>
{
    private readonly IAutoConnector _autoConnector;
    private readonly IAutoConnectPersistedSettings _autoConnectSettings;
    private readonly IPreferredLocationPersistedSettings _preferredLocationSettings;
    private readonly IEventFacade _eventFacade;
    private readonly IAutoConnectProtocolPromptService _autoConnectProtocolPromptService;
    private readonly IProtocolSetter _protocolSetter;
    private readonly IConnectionConfigFacade _connectionFlowConfigStore;
    private readonly IAutoConnectResolver _autoConnectResolver;

    public AutoConnectSettingManager(
        IAutoConnector autoConnector,
        IAutoConnectPersistedSettings autoConnectSettings,
        IPreferredLocationPersistedSettings preferredLocationSettings,
        IEventFacade eventFacade,
        IAutoConnectProtocolPromptService autoConnectProtocolPromptService,
        IProtocolSetter protocolSetter,
        IConnectionConfigFacade connectionFlowConfigStore,
        IAutoConnectResolver autoConnectResolver)
    {
        _autoConnector = autoConnector;
        _autoConnectSettings = autoConnectSettings;
        _preferredLocationSettings = preferredLocationSettings;
        _eventFacade = eventFacade;
        _autoConnectProtocolPromptService = autoConnectProtocolPromptService;
        _protocolSetter = protocolSetter;
        _connectionFlowConfigStore = connectionFlowConfigStore;
        _autoConnectResolver = autoConnectResolver;
    }

    public async Task SetMultipleAutoConnectType(AutoConnectType[] newTypes, string reason)
    {
        if (newTypes.Contains(AutoConnectType.Off))
        {
            _autoConnector.StopAutoConnecting();
        }

        // The mismatch check runs only when enabling. If the prompt is declined, the prompt path
        // has already saved [Off], so returning here keeps newTypes from overwriting it.
        if (!newTypes.Contains(AutoConnectType.Off)
            && await HavingMismatchInSettings(await GetSettingsConnectionProtocol())
            && !await PromptUserChangeProtocolOrTurnOffAutoConnect())
        {
            return;
        }

        await _autoConnectSettings.SetSelectedAutoConnectTypes(newTypes, reason);
        _eventFacade.PublishAndForget(new NotificationCenterResubscribed());
    }

    public void SuspendAutoConnect()
    {
        _autoConnector.StopAutoConnecting();
        // The suspend message is fire-and-forget. The auto-connector stops its task on it,
        // although the task is already stopped by the line above.
        _eventFacade.PublishAsync(new AutoConnectSuspendedStateChanged(true), CancellationToken.None).SafeIgnore();
    }

    public async Task SuspendAutoConnectOnManualDisconnect()
    {
        // Suspends only when auto-connect currently applies, so a manual disconnect on a trusted
        // Wi-Fi or a non-matching network changes nothing.
        if (await _autoConnectResolver.ShouldAutoConnect())
        {
            SuspendAutoConnect();
        }
    }

    public Task<AutoConnectType[]> GetCurrentAutoConnectTypes()
    {
        return _autoConnectSettings.GetSelectedAutoConnectTypes();
    }

    public Task<ConnectionProtocol> GetSettingsConnectionProtocol()
    {
        return _connectionFlowConfigStore.GetConnectionProtocol();
    }

    public async Task HandleProtocolChange(ConnectionProtocol newSelectedProtocol)
    {
        // Choosing the protocol that is already set is a no-op.
        if (await GetSettingsConnectionProtocol() != newSelectedProtocol)
        {
            // With auto-connect on and a protocol that cannot reach the preferred location, the
            // chosen protocol is never applied. Accepting the prompt sets Automatic instead, and
            // declining it turns auto-connect off and keeps the old protocol.
            if (!(await _autoConnectSettings.GetSelectedAutoConnectTypes()).Contains(AutoConnectType.Off)
                && await HavingMismatchInSettings(newSelectedProtocol))
            {
                await PromptUserChangeProtocolOrTurnOffAutoConnect();
            }
            else
            {
                await _protocolSetter.SetConnectionProtocol(newSelectedProtocol);
            }
        }
    }

    private async Task<bool> PromptUserChangeProtocolOrTurnOffAutoConnect()
    {
        if (await ChangeProtocolOrTurnOffAutoConnectConfirmed())
        {
            // AutoConnectProtocolChanged is sent on both outcomes, without waiting for it.
            await _protocolSetter.SetConnectionProtocol(ConnectionProtocol.Automatic);
            SendAutoConnectionProtocolChangedMessage().SafeIgnore();
            return true;
        }
        SendAutoConnectionProtocolChangedMessage().SafeIgnore();
        await TurnOffAutoConnectType("Prompt to change protocol unaccepted");
        return false;
    }

    private async Task TurnOffAutoConnectType(string reason)
    {
        // Passing [Off] skips the mismatch check, so this path cannot prompt again.
        await SetMultipleAutoConnectType(new[] { AutoConnectType.Off }, reason);
        _eventFacade.PublishAndForget(new AutoConnectSettingsWereChanged());
    }

    /// <summary>
    /// No mismatch when the fastest server is the preferred location. A Dedicated group accepts
    /// only OpenVpnTcp or Automatic. For other groups, a mismatch means the group's protocols and
    /// the protocols covered by the setting have nothing in common.
    /// </summary>
    private async Task<bool> HavingMismatchInSettings(ConnectionProtocol connectionProtocol)
    {
        if (await _preferredLocationSettings.GetIsFastestChosenForPreferredLocation())
        {
            return false;
        }

        var serverGroup = (await _preferredLocationSettings.GetPreferredLocationQuery()).ServerGroup;
        if (serverGroup == ServerGroup.Dedicated)
        {
            return !(connectionProtocol == ConnectionProtocol.OpenVpnTcp
                    || connectionProtocol == ConnectionProtocol.Automatic);
        }
        var serverProtocols = serverGroup.ServerGroupToProtocols();
        var defaultProtocols = connectionProtocol.ToVpnProtocols();
        return !serverProtocols.Intersect(defaultProtocols).Any();
    }

    private async Task SendAutoConnectionProtocolChangedMessage()
    {
        await _eventFacade.PublishAsync(new AutoConnectProtocolChanged(), CancellationToken.None);
    }

    private Task<bool> ChangeProtocolOrTurnOffAutoConnectConfirmed()
    {
        return _autoConnectProtocolPromptService.ShowAutoConnectProtocolDialog();
    }

    public async Task Handle(AutoConnectTurnOffRequested requested, CancellationToken cancellationToken)
    {
        // Skips turning off when Off is already stored, which avoids a redundant save and
        // duplicate change events.
        if (!(await GetCurrentAutoConnectTypes()).Contains(AutoConnectType.Off))
        {
            await TurnOffAutoConnectType(requested.Reason);
        }
    }

    /// <summary>
    /// Off is replaced rather than extended. For example, [Off] plus TrustedNetwork gives
    /// [TrustedNetwork], and [AppearOnUntrustedNetwork] plus TrustedNetwork gives both. An empty
    /// list gets the single type. A type that is already present causes no write.
    /// </summary>
    private async Task AddNewValueToArray(AutoConnectType autoConnectType, string reason)
    {
        var currentAutoConnectSettings = (await GetCurrentAutoConnectTypes()).ToList();

        if (currentAutoConnectSettings.Contains(AutoConnectType.Off))
        {
            await SetMultipleAutoConnectType(new[] { autoConnectType }, reason);
        }
        else if (!currentAutoConnectSettings.Contains(autoConnectType) && currentAutoConnectSettings.Count != 0)
        {
            var newAutoConnectTypes = currentAutoConnectSettings.ToList();
            newAutoConnectTypes.Add(autoConnectType);
            await SetMultipleAutoConnectType(newAutoConnectTypes.ToArray(), reason);
        }
        else if (!currentAutoConnectSettings.Contains(autoConnectType))
        {
            await SetMultipleAutoConnectType(new[] { autoConnectType }, reason);
        }
    }

    /// <summary>
    /// An emptied list is stored as [Off]. For example, removing TrustedNetwork from
    /// [TrustedNetwork] saves [Off]. Removing a type that is absent still rewrites the current list
    /// through SetMultipleAutoConnectType.
    /// </summary>
    private async Task RemoveValueFromArray(AutoConnectType autoConnectType, string reason)
    {
        var currentAutoConnectSettings = (await GetCurrentAutoConnectTypes()).ToList();

        if (currentAutoConnectSettings.Contains(autoConnectType))
        {
            currentAutoConnectSettings.Remove(autoConnectType);
        }

        if (currentAutoConnectSettings.Count == 0)
        {
            await SetMultipleAutoConnectType(new[] { AutoConnectType.Off }, reason);
        }
        else
        {
            await SetMultipleAutoConnectType(currentAutoConnectSettings.ToArray(), reason);
        }
    }

    public async Task ChangeListByValue(AutoConnectType autoConnectType, bool addToArray, string reason)
    {
        if (addToArray)
        {
            await AddNewValueToArray(autoConnectType, reason);
            return;
        }

        await RemoveValueFromArray(autoConnectType, reason);
    }

    public async Task Handle(AutoConnectFromConnectionPanelRequested notification, CancellationToken cancellationToken)
    {
        // The connection panel turns on every non-Off type at once, replacing whatever was
        // selected.
        var allAutoConnectTypes = new[]
        {
            AutoConnectType.AppearOnUntrustedNetwork,
            AutoConnectType.OnlyWhenUsingMobileNetwork,
            AutoConnectType.TrustedNetwork
        };

        // A null query, or one with no country, city or server id and a group of None, counts as
        // quick connect. In that case the stored query is left as it was and only the fastest flag
        // is set to true.
        var isQuickConnected = notification.Query is null ||
                               (!notification.Query.CountryId.HasValue &&
                                !notification.Query.CityId.HasValue &&
                                !notification.Query.SpecificServerID.HasValue &&
                                notification.Query.ServerGroup == ServerGroup.None);

        if (!isQuickConnected)
        {
            await _preferredLocationSettings.SetPreferredLocationQuery(notification.Query);
        }

        await _preferredLocationSettings.SetIsFastestChosenForPreferredLocation(isQuickConnected);

        // The fastest flag is saved first, so after a quick connect the mismatch check returns
        // false and no prompt appears.
        await SetMultipleAutoConnectType(
            allAutoConnectTypes,
            notification.Reason);
    }
}
