/*
 * Keeps the persisted preferred-location query valid when dedicated-server or dedicated-IP access
 * lapses or the dedicated-server feature flag turns off. Each path reads the stored query and lets
 * the query helper rewrite it by reference. When the helper reports a change, the path persists
 * the new query, publishes a change event, and either shows an expiry dialog and reconnects or
 * requests a reconnect. Triggers are user and user-status changes for logged-in users, explicit
 * calls, and the feature-config listener registered in OnBeforeStartup and released in Dispose.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Security.Contracts.DedicatedIp;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.DedicatedServer;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Dialog;
using LorbeRel.Core.Messages.PreferredLocation;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Infrastructure.Connectivity;
using LorbeRel.Resources;
using LorbeRel.Service.Contracts.Models.Settings;
using LorbeRel.Core.Interfaces.Startup;
using IBeforeStartup = LorbeRel.Core.Contracts.Interfaces.Startup.IBeforeStartup;

namespace LorbeRel.Application.Services.Settings
{
    public class PreferredLocationResetter : IPreferredLocationResetter, IDisposable, IBeforeStartup, IOnUserChange, IOnUserStatusChange
    {
        private IPreferredLocationPersistedSettings _preferredLocationPersistedSettings;
        /// <summary>
        /// Last seen value of the dedicated-servers feature flag, seeded in OnBeforeStartup, so
        /// OnFcChange reacts only to real transitions.
        /// </summary>
        private bool _lastKnownAreDedicatedServersEnabledFc;
        /// <summary>
        /// Stays null until OnBeforeStartup runs, which is why Dispose uses a null-conditional
        /// call.
        /// </summary>
        private IDisposable? _fcChangeListener;

        private readonly INavigator _navigator;
        private readonly IUserDedicatedServerFacade _userDedicatedServerFacade;
        private readonly IUserDedicatedIpProvider _userDedicatedIpProvider;
        private readonly BrareVan.LorbeRel.Vpn.Contracts.Interfaces.IUiConnectionParametersBuilder _uiConnectionParametersBuilder;
        private readonly IOptionsMonitor<ConnectionFeatureConfig> _featureConfig;
        private readonly IVpnServerQueryHelper _vpnServerQueryHelper;
        private readonly IVpnConnectionStateService _vpnConnectionStateService;
        private readonly IEventFacade _eventFacade;
        private readonly ILogger<PreferredLocationResetter> _logger;
        private readonly IMessageBoxesHandler _messageBoxHandler;

        public PreferredLocationResetter(
            IPreferredLocationPersistedSettings preferredLocationPersistedSettings,
            IVpnConnectionStateService vpnConnectionStateService,
            IMessageBoxesHandler messageBoxHandler,
            ILogger<PreferredLocationResetter> logger,
            INavigator navigator,
            IUserDedicatedServerFacade userDedicatedServerFacade,
            IOptionsMonitor<ConnectionFeatureConfig> featureConfig,
            IVpnServerQueryHelper vpnServerQueryHelper,
            IEventFacade eventFacade,
            IUserDedicatedIpProvider userDedicatedIpProvider,
            BrareVan.LorbeRel.Vpn.Contracts.Interfaces.IUiConnectionParametersBuilder uiConnectionParametersBuilder)
        {
            _preferredLocationPersistedSettings = preferredLocationPersistedSettings;
            _navigator = navigator;
            _userDedicatedServerFacade = userDedicatedServerFacade;
            _userDedicatedIpProvider = userDedicatedIpProvider;
            _uiConnectionParametersBuilder = uiConnectionParametersBuilder;
            _featureConfig = featureConfig;
            _vpnServerQueryHelper = vpnServerQueryHelper;
            _vpnConnectionStateService = vpnConnectionStateService;
            _eventFacade = eventFacade;
            _logger = logger;
            _messageBoxHandler = messageBoxHandler;
        }

        public Task OnBeforeStartup()
        {
            _lastKnownAreDedicatedServersEnabledFc = _featureConfig.CurrentValue.AreDedicatedServersEnabled;
            _fcChangeListener = _featureConfig.OnChange(OnFcChange);

            return Task.CompletedTask;
        }

        public async Task EnsureDedicatedServerSettingsAreValid(CancellationToken cancellationToken = default)
        {
            var query = await _preferredLocationPersistedSettings.GetPreferredLocationQuery();
            // Nothing happens unless the helper reports that it changed the query.
            if (_vpnServerQueryHelper.ChangeIntoStandardIfDedicatedServerExpired(ref query))
            {
                // IsDedicatedServerSubscriptionExpired is false while the feature flag is off. So
                // when OnFcChange calls this after the flag goes false, the code skips the expiry
                // dialog and takes the reconnect branch if the VPN is active.
                var isDedicatedServerSubscriptionExpired = IsDedicatedServerSubscriptionExpired();
                // Connection state is captured before the new query is persisted and the change
                // event is published.
                var wasConnectedToExpiredServer = isDedicatedServerSubscriptionExpired
                    && IsConnectedTo(ServerGroup.DedicatedServer);

                await PersistPreferredLocation(query, cancellationToken);

                if (isDedicatedServerSubscriptionExpired)
                {
                    await HandleExpiredPreferredLocation(ServerGroup.DedicatedServer, wasConnectedToExpiredServer, cancellationToken);
                }
                else if (IsVpnActive())
                {
                    await _eventFacade.PublishAsync(new LegacyReconnectRequested(VpnReconnectRequested.Default), cancellationToken);
                }
            }
        }

        public Task OnUserChanged(User user, CancellationToken cancellationToken)
        {
            return ResetExpiredPreferredLocationsForLoggedInUser(user, cancellationToken);
        }

        public Task OnUserStatusChanged(User user, CancellationToken cancellationToken)
        {
            return ResetExpiredPreferredLocationsForLoggedInUser(user, cancellationToken);
        }

        public async Task EnsureDedicatedIpSettingsAreValid(CancellationToken cancellationToken = default)
        {
            var query = await _preferredLocationPersistedSettings.GetPreferredLocationQuery();
            if (_vpnServerQueryHelper.ChangeIntoNonExpiredDedicatedIpQuery(ref query))
            {
                // Evaluated on the already-rewritten query: it counts as expired only if the query
                // has left the virtual dedicated-IP group and the provider reports the
                // subscription expired.
                var isDedicatedIpSubscriptionExpired = IsDedicatedIpSubscriptionExpired(query);

                var wasConnectedToExpiredServer = isDedicatedIpSubscriptionExpired
                    && IsConnectedTo(ServerGroup.VirtualDedicatedIp);

                // If the rewritten query is still in the virtual dedicated-IP group, the user is
                // asked whether to open the connection settings tab. The dialog is awaited before
                // persisting, so saving waits for the user's answer.
                if (query.ServerGroup == ServerGroup.VirtualDedicatedIp)
                {
                    await PromptSettingsChanged();
                }

                await PersistPreferredLocation(query, cancellationToken);

                if (isDedicatedIpSubscriptionExpired)
                {
                    await HandleExpiredPreferredLocation(ServerGroup.VirtualDedicatedIp, wasConnectedToExpiredServer, cancellationToken);
                }
            }
        }

        private async Task ResetExpiredPreferredLocationsForLoggedInUser(User user, CancellationToken cancellationToken)
        {
            // Logged-out users are skipped, so nothing is read or rewritten for them.
            if (!user.IsLoggedIn())
            {
                return;
            }

            // Dedicated IP is checked first. Each reset rereads the stored query, so the
            // dedicated-server check sees whatever the dedicated-IP reset saved.
            await ResetExpiredDedicatedIp(cancellationToken);
            await ResetExpiredDedicatedServer(cancellationToken);
        }

        private async Task ResetExpiredDedicatedIp(CancellationToken cancellationToken)
        {
            var query = await _preferredLocationPersistedSettings.GetPreferredLocationQuery();

            // Runs only when the stored location is a virtual dedicated IP and the provider
            // reports that subscription expired.
            if (query.ServerGroup != ServerGroup.VirtualDedicatedIp
                    || !_userDedicatedIpProvider.IsDedicatedIpServiceSubscriptionExpired)
            {
                return;
            }

            // Read before the query is rewritten or persisted.
            var wasConnectedToExpiredServer = IsConnectedTo(ServerGroup.VirtualDedicatedIp);

            if (_vpnServerQueryHelper.ChangeIntoNonExpiredDedicatedIpQuery(ref query))
            {
                await PersistPreferredLocation(query, cancellationToken);
                await HandleExpiredPreferredLocation(ServerGroup.VirtualDedicatedIp, wasConnectedToExpiredServer, cancellationToken);
            }
        }

        private async Task ResetExpiredDedicatedServer(CancellationToken cancellationToken)
        {
            var query = await _preferredLocationPersistedSettings.GetPreferredLocationQuery();

            // Runs only when the stored location is a dedicated server and the subscription check
            // passes, which also requires the feature flag to be on.
            if (query.ServerGroup != ServerGroup.DedicatedServer
            || !IsDedicatedServerSubscriptionExpired())
            {
                return;
            }

            var wasConnectedToExpiredServer = IsConnectedTo(ServerGroup.DedicatedServer);

            if (_vpnServerQueryHelper.ChangeIntoStandardIfDedicatedServerExpired(ref query))
            {
                await PersistPreferredLocation(query, cancellationToken);
                await HandleExpiredPreferredLocation(ServerGroup.DedicatedServer, wasConnectedToExpiredServer, cancellationToken);
            }
        }

        private async Task PersistPreferredLocation(VpnServerQuery query, CancellationToken cancellationToken)
        {
            // The query is saved first, then fastest is marked as chosen, and the change event
            // goes out last. Listeners therefore see both settings already stored.
            await _preferredLocationPersistedSettings.SetPreferredLocationQuery(query);
            await _preferredLocationPersistedSettings.SetIsFastestChosenForPreferredLocation(true);
            await _eventFacade.PublishAsync(new PreferredLocationQueryChanged(), cancellationToken);
        }

        /// <summary>
        /// Every caller persists the new query before calling this, so the connection parameters
        /// built here come from the updated preferred location.
        /// </summary>
        private async Task HandleExpiredPreferredLocation(ServerGroup expiredServerGroup, bool wasConnectedToIt, CancellationToken cancellationToken)
        {
            _logger.LogInformation("{serverGroup} preferred location is no longer valid (connectedToIt={connected}).", expiredServerGroup, wasConnectedToIt);

            // Any group other than virtual dedicated IP selects the dedicated-server expiry
            // dialog.
            var dialogService = expiredServerGroup == ServerGroup.VirtualDedicatedIp ? DialogService.VirtualDedicatedIpExpired : DialogService.DedicatedServerExpired;

            // The dialog request is not awaited. The connected flag goes with it as the custom
            // object so the dialog can tell whether a reconnect follows.
            _eventFacade.PublishAndForget(new ModalDialogShowRequested(dialogService, customObject: wasConnectedToIt), cancellationToken);

            // Only a user who was on the expired group gets a new connection request. Others keep
            // their current state.
            if (wasConnectedToIt)
            {
                var uiConnectParameters = await _uiConnectionParametersBuilder.BuildFromPreferredLocationSettings(
                    new ConnectAnalyticsData { Origin = ConnectOrigin.PreferredLocation },
                    false);
                await _eventFacade.PublishAsync(
                    new LegacyConnectionRequested(uiConnectParameters),
                    cancellationToken);
            }
        }

        private bool IsDedicatedIpSubscriptionExpired(VpnServerQuery query)
        {
            // Both parts must hold. A query still in the virtual dedicated-IP group is never
            // reported expired here, even if the provider says the subscription lapsed.
            return query.ServerGroup != ServerGroup.VirtualDedicatedIp && _userDedicatedIpProvider.IsDedicatedIpServiceSubscriptionExpired;
        }

        private bool IsDedicatedServerSubscriptionExpired()
        {
            // Short-circuits, so the facade is not consulted while dedicated servers are disabled.
            return _featureConfig.CurrentValue.AreDedicatedServersEnabled
                && _userDedicatedServerFacade.IsDedicatedServerSubscriptionExpired();
        }

        private bool IsVpnActive()
        {
            // Any state other than Disconnected or Error counts as active, so a connection still
            // being set up also counts.
            return _vpnConnectionStateService.VpnState switch
            {
                VpnState.Disconnected or VpnState.Error => false,
                _ => true,
            };
        }

        private bool IsConnectedTo(ServerGroup serverGroup)
        {
            // Requires both an active state and non-null connection parameters. For example, a
            // Connecting state with null parameters yields false.
            if (IsVpnActive())
            {
                var connectionParameters = _vpnConnectionStateService.ConnectionParameters;
                if (connectionParameters is null)
                {
                    return false;
                }
                return connectionParameters.Query.ServerGroup == serverGroup;
            }
            return false;
        }

        private async Task PromptSettingsChanged()
        {
            // Navigation happens only on an explicit yes.
            if (await ShowSettingsUpdatedDialog())
            {
                await NavigateToConnectionSettings();
            }
        }

        private Task NavigateToConnectionSettings()
        {
            return _navigator.NavigateToSettingsTab(NavigationConstants.ConnectionTab);
        }

        private async Task<bool> ShowSettingsUpdatedDialog()
        {
            // The dialog result is nullable, and GetValueOrDefault turns a null result into false,
            // so a dismissed dialog does not navigate.
            return (await _messageBoxHandler.ShowYesCancelDialog(
                TranslationKeys.ToggleOnSettingChangedTitle.GetEnumValue(),
                TranslationKeys.ToggleOnSettingChangedMessage.GetEnumValue(),
                TranslationKeys.PopupButtonOk.GetEnumValue(),
                TranslationKeys.PopupButtonCancel.GetEnumValue(),
                true)).GetValueOrDefault();
        }

        /// <summary>
        /// The snapshot argument is not used. The handler reads CurrentValue again instead.
        /// </summary>
        private void OnFcChange(ConnectionFeatureConfig fcSnapshot)
        {
            var newValue = _featureConfig.CurrentValue.AreDedicatedServersEnabled;
            // Repeated notifications with the same value are ignored. For example, true then true
            // does nothing.
            if (_lastKnownAreDedicatedServersEnabledFc == newValue)
            {
                return;
            }

            _lastKnownAreDedicatedServersEnabledFc = newValue;
            // Only the true-to-false transition triggers validation. False-to-true only records
            // the new value.
            if (newValue)
            {
                return;
            }

            // Runs without awaiting because the change callback is synchronous. The logger is
            // passed to SafeIgnore along with the task.
            EnsureDedicatedServerSettingsAreValid().SafeIgnore(_logger);
        }

        public void Dispose()
        {
            // Stops feature-config notifications so OnFcChange no longer fires after disposal.
            _fcChangeListener?.Dispose();
        }
    }
}
