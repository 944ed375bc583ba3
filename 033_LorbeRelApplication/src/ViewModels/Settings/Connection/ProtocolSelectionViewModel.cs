/*
 * Keeps a selectable list of VPN connection protocols in step with the stored auto-connect
 * protocol setting. On activation it loads the list from the query helper and selects the entry
 * that matches the stored protocol. The command path checks the user's pick, moves the selection,
 * stores the new protocol through the setting manager and logs a journey event. An
 * AutoConnectProtocolChanged message only re-syncs the selection. TryChangeProtocol is the shared
 * step that finds an entry and refreshes the list once on a miss.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.ViewModels.Settings.Models;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Models.Settings;

#nullable enable
namespace LorbeRel.Application.ViewModels.Settings.Connection
{
    public sealed class ProtocolSelectionViewModel
        : Screen, IUiEventHandler<AutoConnectProtocolChanged>
    {
        private readonly IAutoConnectSettingManager _settingsManager;
        private readonly UIServices.Settings.IPreferredLocationQueryHelper _queryHelper;
        private readonly ILogger<ProtocolSelectionViewModel> _logger;

        public BindableCollection<VpnProtocolEntry> AvailableProtocols { get; } = new();

        /// <summary>
        /// This Auto entry is created on its own, so until activation selects a list entry the
        /// selection is not one of AvailableProtocols' items.
        /// </summary>
        private VpnProtocolEntry _selectedProtocol = new(LorbeRel.Core.Models.Settings.ConnectionProtocol.Auto);

        public ProtocolSelectionViewModel(
            IAutoConnectSettingManager settingsManager,
            UIServices.Settings.IPreferredLocationQueryHelper queryHelper,
            ILogger<ProtocolSelectionViewModel> logger,
            ICommandFactory commandFactory)
        {
            _settingsManager = settingsManager;
            _queryHelper = queryHelper;
            _logger = logger;

            ChangeProtocolCommand = commandFactory.Create<VpnProtocolEntry>("ChangeProtocol", ChangeProtocol);
        }

        public VpnProtocolEntry SelectedProtocol
        {
            get => _selectedProtocol;
            set
            {
                // Skips the change notification when the new value compares equal under ==, so
                // assigning an equal entry does not raise PropertyChanged again.
                if (_selectedProtocol == value)
                {
                    return;
                }

                _selectedProtocol = value;
                NotifyOfPropertyChange(nameof(SelectedProtocol));
            }
        }

        public IAsyncRelayCommand ChangeProtocolCommand { get; }

        public async Task Handle(AutoConnectProtocolChanged message, CancellationToken cancellationToken)
        {
            // Only moves the UI selection to the protocol now stored; it does not call
            // HandleProtocolChange. If the protocol is missing from the list even after a refresh,
            // TryChangeProtocol logs a warning and the selection stays; the bool result is
            // discarded.
            _ = TryChangeProtocol(await _settingsManager.GetSettingsConnectionProtocol());
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);

            // The list is refreshed before the lookup so the stored protocol is matched against
            // current entries; if none matches, the previous selection stays.
            RefreshAvailableProtocols();

            var settingsProtocol = await _settingsManager.GetSettingsConnectionProtocol();
            var matchingEntry = AvailableProtocols.FirstOrDefault(p => p.ConnectionProtocol == settingsProtocol);
            if (matchingEntry != null)
            {
                SelectedProtocol = matchingEntry;
            }
        }

        private async Task ChangeProtocol(
            VpnProtocolEntry? selectedProtocolEntry, CancellationToken cancellationToken)
        {
            var newSelectedProtocol = selectedProtocolEntry?.ConnectionProtocol;
            // Returns early when the entry is null, already selected, already stored in settings,
            // or still not found after a refresh. The || short-circuits, so TryChangeProtocol,
            // which moves SelectedProtocol, runs only once the first three checks pass. Example:
            // with Auto selected and stored, picking OpenVpnUdp passes all checks, selects the UDP
            // entry, then stores OpenVpnUdp.
            if (newSelectedProtocol == null || newSelectedProtocol == SelectedProtocol.ConnectionProtocol || newSelectedProtocol == await _settingsManager.GetSettingsConnectionProtocol() ||
                !TryChangeProtocol(newSelectedProtocol.Value))
            {
                return;
            }

            // The selection has already moved at this point; storing the protocol comes after it.
            await _settingsManager.HandleProtocolChange(newSelectedProtocol.Value);

            await SendUserJourneyEvents(newSelectedProtocol.Value);
        }

        private async Task SendUserJourneyEvents(ConnectionProtocol protocol)
        {
            // Protocols without a case here map to null and produce no event.
            var eventName = protocol switch
            {
                ConnectionProtocol.CalroRio => "ProtocolSelectedCalroRio",
                ConnectionProtocol.OpenVpnUdp => "ProtocolSelectedOpenVpnUdp",
                ConnectionProtocol.OpenVpnTcp => "ProtocolSelectedOpenVpnTcp",
                ConnectionProtocol.ValsaLia => "ProtocolSelectedValsaLia",
                ConnectionProtocol.Auto => "ProtocolSelectedAuto",
                _ => null
            };
            // The stored protocol is read again after HandleProtocolChange; the event is logged
            // only when it differs from the given protocol and a name was mapped.
            var connectionProtocol = await _settingsManager.GetSettingsConnectionProtocol();
            if (protocol == connectionProtocol || eventName == null)
            {
                return;
            }

            _logger.LogUserJourneyEvent(eventName);
        }

        private void RefreshAvailableProtocols()
        {
            var protocols = _queryHelper.GetConnectionProtocolEntries();
            // AvailableProtocols is get-only, so the helper's entries are applied onto the same
            // collection instance the view binds to.
            AvailableProtocols.DeltaUpdate(protocols.ToArray());
        }

        private bool TryChangeProtocol(ConnectionProtocol protocol)
        {
            // Looks in the current list first. On a miss it refreshes the list once and searches
            // again, and only a second miss logs a warning and returns false with SelectedProtocol
            // unchanged.
            var selectedEntry = AvailableProtocols.FirstOrDefault(p => p.ConnectionProtocol == protocol);
            if (selectedEntry != null)
            {
                SelectedProtocol = selectedEntry;
                return true;
            }

            RefreshAvailableProtocols();

            var updatedSelectedEntry = AvailableProtocols.FirstOrDefault(p => p.ConnectionProtocol == protocol);
            if (updatedSelectedEntry != null)
            {
                SelectedProtocol = updatedSelectedEntry;
                return true;
            }

            _logger.LogWarning(
                "Requested VPN connection protocol {Protocol} is not available in the protocols list. UI state will not be changed.",
                protocol);
            return false;
        }
    }
}
#nullable disable
