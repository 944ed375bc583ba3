/*
 * Stores the custom DNS settings, an enabled flag and an array of host strings, in a settings
 * scope created under "CustomDns". When a change would alter DNS on a live VPN connection, it asks
 * whether to reconnect. Handle takes a snapshot of the enabled flag each time the VPN reaches
 * Connected. ToggleDnsStatus compares the new value against that snapshot. UpdateDnsHost pads or
 * trims the host list to four slots before writing. Both paths go through
 * ShowReconnectIfConnected, which shows a Reconnect/Cancel dialog. If the user confirms, it
 * publishes a reconnect request that reuses the previous server.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;
using LorbeRel.Shared;
using ISettings = BrareVan.Infrastructure.Settings.ISettings;

namespace LorbeRel.Application.UIServices.Settings;

public class DnsSettingsManager : IDnsSettingsManager, IEventHandler<VpnConnectionStateChanged>
{
    private readonly ISettings _settings;
    private readonly IVpnConnectionStateService _connectionStateService;
    private readonly IEventFacade _eventFacade;
    private readonly IMessageBoxesHandler _messageBoxesHandler;
    /// <summary>
    /// Holds the enabled state that applied when the current connection was made; it stays false
    /// until the first Connected event.
    /// </summary>
    private bool _isCustomDnsEnabledForCurrentConnection;

    public DnsSettingsManager(
        ISettings settings,
        IEventFacade eventFacade,
        IVpnConnectionStateService connectionStateService,
        IMessageBoxesHandler messageBoxesHandler)
    {
        _settings = settings.Create((SettingsKey)"CustomDns", new SettingsPrefix("CustomDns"));
        _eventFacade = eventFacade;
        _connectionStateService = connectionStateService;
        _messageBoxesHandler = messageBoxesHandler;
    }

    public async Task Handle(VpnConnectionStateChanged notification, CancellationToken cancellationToken)
    {
        if (notification.State.State == VpnState.Connected)
        {
            _isCustomDnsEnabledForCurrentConnection = await GetDnsStatus().ConfigureAwait(false);
        }
    }

    public async Task ToggleDnsStatus(bool enabled)
    {
        await _settings.Write("IsEnabled", enabled);

        // No prompt appears when the value matches the snapshot or when every host is blank; for
        // example, snapshot false, enabled true and hosts {"", "x"} shows the prompt.
        if (enabled != _isCustomDnsEnabledForCurrentConnection &&
            (await GetDnsHostList()).Any(host => !host.IsNullOrWhiteSpace()))
        {
            await ShowReconnectIfConnected();
        }
    }

    public Task<bool> GetDnsStatus()
    {
        return _settings.Get<bool>("IsEnabled");
    }

    public async Task<string[]> GetDnsHostList()
    {
        // A missing or null setting becomes an empty array, so callers can enumerate the result
        // without a null check.
        return await _settings.Get<string[]>("Hosts") ?? Array.Empty<string>();
    }

    public async Task UpdateDnsHost(int hostIndex, string newDnsHost)
    {
        var oldDnsHosts = await GetDnsHostList();
        // Resizing pads a short list with nulls and cuts a longer one to four, so hostIndex must
        // be 0 to 3 or the next line throws IndexOutOfRangeException.
        Array.Resize(ref oldDnsHosts, 4);
        // An unchanged value returns early, with no write and no prompt.
        if (oldDnsHosts[hostIndex] == newDnsHost)
        {
            return;
        }

        oldDnsHosts[hostIndex] = newDnsHost;
        await _settings.Write("Hosts", oldDnsHosts);

        // Prompts only when the new value is not already in another slot; for example,
        // {"a","b",null,null} with index 2 set to "a" counts 2, so no dialog appears.
        if (oldDnsHosts.Count(dns => dns == newDnsHost) == 1)
        {
            await ShowReconnectIfConnected();
        }
    }

    private async Task ShowReconnectIfConnected()
    {
        // The state check comes first, so the dialog is never shown while disconnected.
        if (_connectionStateService.VpnState == VpnState.Connected && await ShowReconnectDialog())
        {
            await _eventFacade.PublishAsync(new LegacyReconnectRequested(
                new VpnReconnectRequested
                {
                    ReusePreviousServer = true
                }));
        }
    }

    private async Task<bool> ShowReconnectDialog()
    {
        // GetValueOrDefault makes a null dialog result count as false, which means no reconnect.
        return (await _messageBoxesHandler.ShowYesCancelDialog(
                TranslationKeys.CustomDNSAppRestartNeeded.GetEnumValue(),
                TranslationKeys.ReconnectingIsRequiredForChangesToTakeEffect.GetEnumValue(),
                TranslationKeys.Reconnect.GetEnumValue(),
                TranslationKeys.Cancel.GetEnumValue()))
            .GetValueOrDefault();
    }
}
