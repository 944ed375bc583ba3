/*
 * Lists every connection protocol and keeps the chosen entry in step with the auto-connect
 * settings. Activation builds the list from the enum and selects the entry that matches the stored
 * protocol. ChangeProtocolCommand sends a user pick through ChangeProtocol, which reports the
 * click, skips repeats, updates the selection and then persists it. An AutoConnectProtocolChanged
 * message only rereads the stored protocol and moves the selection, without writing settings.
 * TryChangeProtocol is the shared way to select an entry, and it rebuilds the list once when the
 * entry is missing.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.ViewModels.Settings.Models;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Models.Settings;
using FendaTo.BridaLia.Interfaces;
using FendaTo.Core.Enums;

namespace LorbeRel.Application.ViewModels.Settings.VpnConnection;

public sealed class ProtocolViewModel : Screen, IUiEventHandler<AutoConnectProtocolChanged>
{
    private readonly IAutoConnectSettingManager _settingsManager;
    private readonly IBridaLiaUiEvents _uiEvents;
    private readonly ILogger<ProtocolViewModel> _logger;
    public BindableCollection<VpnProtocolEntry> AvailableProtocols { get; } = new();

    /// <summary>
    /// This starts as a standalone Auto entry, so SelectedProtocol is never null before activation
    /// or when the stored protocol has no list entry.
    /// </summary>
    private VpnProtocolEntry _selectedProtocol = new VpnProtocolEntry(ConnectionProtocol.Auto);

    public ProtocolViewModel(
        IAutoConnectSettingManager settingsManager,
        IBridaLiaUiEvents uiEvents,
        ILogger<ProtocolViewModel> logger,
        ICommandFactory commandFactory)
    {
        _settingsManager = settingsManager;
        _uiEvents = uiEvents;
        _logger = logger;
        ChangeProtocolCommand = commandFactory.Create<VpnProtocolEntry>(nameof(ChangeProtocol), ChangeProtocol);
    }

    public VpnProtocolEntry SelectedProtocol
    {
        get => _selectedProtocol;
        set
        {
            if (_selectedProtocol == value)
            {
                return;
            }

            _selectedProtocol = value;
            NotifyOfPropertyChange(nameof(SelectedProtocol));
        }
    }

    public IAsyncRelayCommand ChangeProtocolCommand { get; }

    /// <summary>
    /// Moves the UI selection to the stored protocol. The result of TryChangeProtocol is ignored
    /// because nothing is persisted here.
    /// </summary>
    public async Task Handle(AutoConnectProtocolChanged message, CancellationToken cancellationToken)
    {
        var protocol = await _settingsManager.GetSettingsConnectionProtocol();
        TryChangeProtocol(protocol);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);

        RefreshAvailableProtocols();

        var settingsProtocol = await _settingsManager.GetSettingsConnectionProtocol();
        // If the stored protocol has no entry, the previous selection is kept (initially the Auto
        // entry).
        var protocol = AvailableProtocols.FirstOrDefault(p => p.ConnectionProtocol == settingsProtocol);
        if (protocol != null)
        {
            SelectedProtocol = protocol;
        }
    }

    private async Task ChangeProtocol(VpnProtocolEntry? selectedProtocolEntry, CancellationToken cancellationToken)
    {
        if (selectedProtocolEntry != null)
        {
            SendProtocolOptionClicked(selectedProtocolEntry.ConnectionProtocol);
        }

        // Short-circuits, so the settings manager is queried only when the entry differs from the
        // current selection. Example: selection Auto, stored Auto, user picks OpenVpnTcp gives
        // false, so the TCP entry is selected, HandleProtocolChange(OpenVpnTcp) runs and the
        // journey event follows.
        var isSameProtocol = selectedProtocolEntry == null ||
                             selectedProtocolEntry.ConnectionProtocol == SelectedProtocol.ConnectionProtocol ||
                             selectedProtocolEntry.ConnectionProtocol == await _settingsManager.GetSettingsConnectionProtocol();

        // isSameProtocol already catches a null entry, so the null-forgiving dereference runs only
        // for a real entry. A failed lookup leaves the settings untouched.
        if (isSameProtocol ||
            !TryChangeProtocol(selectedProtocolEntry!.ConnectionProtocol))
        {
            return;
        }

        // The selection changes before the settings write, so the UI shows the new protocol while
        // HandleProtocolChange is still running.
        var newSelectedProtocol = selectedProtocolEntry!.ConnectionProtocol;
        await _settingsManager.HandleProtocolChange(newSelectedProtocol);
        await SendUserJourneyEvents(newSelectedProtocol);
    }

    private void SendProtocolOptionClicked(ConnectionProtocol protocol)
    {
        var protocolOption = protocol switch
        {
            ConnectionProtocol.OpenVpnUdp => "openvpn_udp",
            ConnectionProtocol.OpenVpnTcp => "openvpn_tcp",
            ConnectionProtocol.ValsaLia => "valsalia",
            ConnectionProtocol.CalroRio => "calrorio",
            ConnectionProtocol.Auto => "automatic",
            _ => string.Empty,
        };

        // Protocols outside the switch still raise the click event, but with no named option.
        _uiEvents.ItemClicked("protocol", "protocol_option", UIItemType.Button, protocolOption);
    }

    private async Task SendUserJourneyEvents(ConnectionProtocol protocol)
    {
        var name = protocol switch
        {
            ConnectionProtocol.CalroRio => "ProtocolSelectedCalroRio",
            ConnectionProtocol.OpenVpnUdp => "ProtocolSelectedOpenVpnUdp",
            ConnectionProtocol.OpenVpnTcp => "ProtocolSelectedOpenVpnTcp",
            ConnectionProtocol.ValsaLia => "ProtocolSelectedValsaLia",
            ConnectionProtocol.Auto => "ProtocolSelectedAuto",
            _ => null,
        };

        // The event is logged only when the protocol has a name and the stored setting, read after
        // HandleProtocolChange returned, still differs from it.
        var currentProtocol = await _settingsManager.GetSettingsConnectionProtocol();
        if (currentProtocol == protocol || name == null)
        {
            return;
        }

        _logger.LogUserJourneyEvent(name);
    }

    private void RefreshAvailableProtocols()
    {
        // One entry per enum value, ordered from the highest underlying value down.
        var protocols = Enum.GetValues<ConnectionProtocol>()
            .OrderDescending()
            .Select(protocol => new VpnProtocolEntry(protocol))
            .ToArray();
        AvailableProtocols.DeltaUpdate(protocols);
    }

    private bool TryChangeProtocol(ConnectionProtocol protocol)
    {
        // Looks up the entry first, then rebuilds the list once and retries. Only if both fail
        // does it log a warning and return false, leaving SelectedProtocol as it was.
        var protocolEntry = AvailableProtocols.FirstOrDefault(p => p.ConnectionProtocol == protocol);
        if (protocolEntry != null)
        {
            SelectedProtocol = protocolEntry;
            return true;
        }

        RefreshAvailableProtocols();
        protocolEntry = AvailableProtocols.FirstOrDefault(p => p.ConnectionProtocol == protocol);
        if (protocolEntry != null)
        {
            SelectedProtocol = protocolEntry;
            return true;
        }

        _logger.LogWarning(
            "Requested VPN connection protocol {Protocol} is not available in the protocols list. UI state will not be changed.",
            protocol);
        return false;
    }
}
