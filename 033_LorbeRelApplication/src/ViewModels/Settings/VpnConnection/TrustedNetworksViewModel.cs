/*
 * Shows the Wi-Fi network the device is on and the list of trusted networks, and lets the user
 * trust the current network after a confirmation dialog or stop trusting a listed one. Activation,
 * both commands and each TrustWifiChanged event end in Refresh, which reloads the connected SSID
 * and the trusted list from the trusted-Wi-Fi manager and rewrites the bound state. The current
 * network is kept out of TrustedNetworks and is shown only through CurrentNetworkSsid and
 * IsCurrentNetworkTrusted. TrustedNetworks is edited in place rather than replaced.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using LorbeRel.Application.Services.TrustedWifi;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Application.ViewModels.Dialog;
using LorbeRel.Core.Messages.TrustedWifi;
using LorbeRel.Core.Models.CurrentNetwork;
using LorbeRel.Core.Interfaces.CurrentNetwork;

namespace LorbeRel.Application.ViewModels.Settings.VpnConnection;

public sealed partial class TrustedNetworksViewModel : Caliburn.Micro.Screen,
    IUiEventHandler<TrustWifiChanged>
{
    private const string TrustWifiClicked = "TrustWifiClicked";
    private const string UntrustWifiClicked = "UntrustWifiClicked";

    private readonly ITrustedWifiManager _trustedWifiManager;
    private readonly ICurrentNetwork _currentNetwork;
    private readonly IDialogService _dialogService;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<TrustedNetworksViewModel> _logger;

    private string? currentNetworkSsid;
    private bool isCurrentNetworkTrusted;

    public TrustedNetworksViewModel(
        ITrustedWifiManager trustedWifiManager,
        ICurrentNetwork currentNetwork,
        IDialogService dialogService,
        IEventFacade eventFacade,
        ILogger<TrustedNetworksViewModel> logger)
    {
        _trustedWifiManager = trustedWifiManager;
        _currentNetwork = currentNetwork;
        _dialogService = dialogService;
        _eventFacade = eventFacade;
        _logger = logger;
        TrustedNetworks = new ObservableCollection<string>();
    }

    public string? CurrentNetworkSsid
    {
        get => currentNetworkSsid;
        private set
        {
            // An ordinal comparison skips equal values, so a refresh that finds the same SSID
            // raises no change notifications; IsConnectedToWifi is notified too because it is
            // derived from this value.
            if (string.Equals(currentNetworkSsid, value, StringComparison.Ordinal))
            {
                return;
            }

            currentNetworkSsid = value;
            NotifyOfPropertyChange(nameof(IsConnectedToWifi));
            NotifyOfPropertyChange(nameof(CurrentNetworkSsid));
        }
    }

    public bool IsConnectedToWifi => CurrentNetworkSsid is not null;

    public bool IsCurrentNetworkTrusted
    {
        get => isCurrentNetworkTrusted;
        private set
        {
            if (isCurrentNetworkTrusted == value)
            {
                return;
            }

            isCurrentNetworkTrusted = value;
            NotifyOfPropertyChange(nameof(IsCurrentNetworkTrusted));
        }
    }

    public ObservableCollection<string> TrustedNetworks { get; }

    [RelayCommand]
    private async Task TrustCurrentNetwork()
    {
        _logger.LogUserJourneyEvent(TrustWifiClicked);

        // With no current network there is nothing to trust, though the click has already been
        // logged above.
        if (CurrentNetworkSsid is not { } ssid)
        {
            return;
        }

        var promptResult = await _dialogService.ShowCustomConfirmationDialog(new TrustNetworkDialogViewModel(_eventFacade));
        _logger.LogInformation("User response to 'Trust this network' prompt: {UserChoice}", promptResult == ConfirmationDialogResult.Accept);
        // Any result other than Accept leaves the trusted list unchanged.
        if (promptResult != ConfirmationDialogResult.Accept)
        {
            return;
        }

        await _trustedWifiManager.TrustWifi(new Wifi(ssid));
        await Refresh();
    }

    [RelayCommand]
    private async Task StopTrusting(string ssid)
    {
        _logger.LogUserJourneyEvent(UntrustWifiClicked);

        // Guards against a null or empty command parameter before calling the manager.
        if (string.IsNullOrEmpty(ssid))
        {
            return;
        }

        await _trustedWifiManager.UntrustWifi(new Wifi(ssid));
        await Refresh();
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        await Refresh();
    }

    public Task Handle(TrustWifiChanged message, CancellationToken cancellationToken)
        => Refresh();

    private async Task Refresh()
    {
        var ssid = await _trustedWifiManager.GetConnectedWifiNetworkSSID();
        var trustedSsids = (await _trustedWifiManager.GetTrustedWifiNetworks())
            .Select(wifi => wifi.SSID)
            .ToArray();

        // The SSID is used only when ICurrentNetwork reports a Wi-Fi connection and the manager
        // returned a non-blank name; otherwise the view treats the device as off Wi-Fi.
        var currentSsid = _currentNetwork.IsConnectedToWifi && !string.IsNullOrWhiteSpace(ssid)
            ? ssid
            : null;
        CurrentNetworkSsid = currentSsid;
        IsCurrentNetworkTrusted = currentSsid is not null && trustedSsids.Contains(currentSsid);

        // Example: trusted [A, B, A, C] with current B gives [A, C]; Distinct keeps the first
        // occurrence of each name in order.
        UpdateTrustedNetworks([.. trustedSsids.Where(trusted => trusted != currentSsid).Distinct()]);
    }

    /// <summary>
    /// Updates the ObservableCollection with the new state, attempting to preserve as many items as possible.
    /// </summary>
    private void UpdateTrustedNetworks(string[] ssids)
    {
        // Walks backwards so that RemoveAt does not shift items that have not been checked yet.
        for (var i = TrustedNetworks.Count - 1; i >= 0; i--)
        {
            if (!ssids.Contains(TrustedNetworks[i]))
            {
                TrustedNetworks.RemoveAt(i);
            }
        }

        // After the removals every item left is in ssids, which is distinct, so positions before i
        // already match and each target is inserted or moved into slot i. Example: collection [C,
        // A], ssids [A, C, D]: i=0 moves A from 1 to 0 giving [A, C]; i=1 leaves C; i=2 inserts D
        // giving [A, C, D].
        for (var i = 0; i < ssids.Length; i++)
        {
            var existingIndex = TrustedNetworks.IndexOf(ssids[i]);
            if (existingIndex == -1)
            {
                TrustedNetworks.Insert(i, ssids[i]);
            }
            else if (existingIndex != i)
            {
                TrustedNetworks.Move(existingIndex, i);
            }
        }
    }
}
