/*
 * Backs the custom DNS section: a toggle that turns custom DNS on or off through the DNS settings
 * manager, and four editable host rows built from the stored host list. Activation reads the
 * status before the hosts because each row copies the status as its enabled flag, and toggling
 * reloads the rows for the same reason. A row's draft is written only when it matches the IPv4
 * pattern, and navigating with the ShowDnsSettings action expands the section.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Arguments;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Extensions;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Common;

namespace LorbeRel.Application.ViewModels.Settings.Connection;

public class DnsSettingViewModel : Screen, IAfterNavigation
{
    /// <summary>
    /// Journey event names logged for the toggle and save actions.
    /// </summary>
    private const string UseCustomDnsToggledOn = "UseCustomDNSToggledOn";
    private const string UseCustomDnsToggledOff = "UseCustomDNSToggledOff";
    private const string SaveDnsHostsClicked = "SaveDNSHostsClicked";

    private readonly IDnsSettingsManager _dnsSettings;
    private readonly ILogger<DnsSettingViewModel> _logger;

    private bool _dnsIsEnabled;
    private bool _dnsSettingsBarExpanded;

    /// <summary>
    /// One row per host slot. Each reload fills it with at most four stored hosts and pads it with
    /// empty rows.
    /// </summary>
    public BindableCollection<DnsViewModel> DnsHosts { get; } = [];

    public DnsSettingViewModel(
        IDnsSettingsManager dnsSettings,
        ICommandFactory commandFactory,
        ILogger<DnsSettingViewModel> logger)
    {
        _dnsSettings = dnsSettings;
        _logger = logger;
        // Exposes ToggleDnsStatus to the view as a bindable async command.
        ToggleDnsStatusCommand = commandFactory.Create(nameof(ToggleDnsStatus), ToggleDnsStatus);
    }

    public bool DnsIsEnabled
    {
        get => _dnsIsEnabled;
        set
        {
            if (_dnsIsEnabled == value)
            {
                return;
            }

            _dnsIsEnabled = value;
            NotifyOfPropertyChange(nameof(DnsIsEnabled));
        }
    }

    public bool DnsSettingsBarExpanded
    {
        get => _dnsSettingsBarExpanded;
        set
        {
            if (_dnsSettingsBarExpanded == value)
            {
                return;
            }

            _dnsSettingsBarExpanded = value;
            NotifyOfPropertyChange(nameof(DnsSettingsBarExpanded));
        }
    }

    public IAsyncRelayCommand ToggleDnsStatusCommand { get; }

    /// <summary>
    /// The current DnsIsEnabled decides both the journey event and the status passed to the
    /// manager. The rows are then rebuilt so their enabled state follows it.
    /// </summary>
    public async Task ToggleDnsStatus(CancellationToken cancellationToken)
    {
        _logger.LogUserJourneyEvent(DnsIsEnabled ? UseCustomDnsToggledOn : UseCustomDnsToggledOff);
        await _dnsSettings.ToggleDnsStatus(DnsIsEnabled);
        await LoadDnsValuesFromSettings();
    }

    public void SaveDnsHosts(DnsViewModel context)
    {
        _logger.LogUserJourneyEvent(SaveDnsHostsClicked);
        // Uses the same pattern each row exposes. A draft that fails the match is not written, and
        // nothing is reported.
        if (Regex.IsMatch(context.DraftHost, Consts.Ip4RegexPattern))
        {
            _dnsSettings.UpdateDnsHost(context.DnsHostIndex, context.DraftHost);
        }
    }

    public Task OnAfterNavigation(NavigationArgs args, CancellationToken ct)
    {
        // Only the ShowDnsSettings action expands the bar. Any other or missing action leaves it
        // as it is.
        if (args.GetValue<string?>("action") == "ShowDnsSettings")
        {
            DnsSettingsBarExpanded = true;
        }
        return Task.CompletedTask;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        // Read before the hosts because LoadDnsValuesFromSettings copies DnsIsEnabled into each
        // row.
        DnsIsEnabled = await _dnsSettings.GetDnsStatus();
        await LoadDnsValuesFromSettings();
    }

    private async Task LoadDnsValuesFromSettings()
    {
        // Caps the stored list at four entries, the number of rows shown.
        var dnsHosts = (await _dnsSettings.GetDnsHostList()).Take(4);

        // Stored hosts become saved rows whose index is their position. Example: two stored hosts
        // give saved rows 0 and 1, then the loop adds empty unsaved rows 2 and 3.
        DnsHosts.Update(dnsHosts.Select((h, i) => new DnsViewModel(h, DnsIsEnabled, true, i)));
        for (int i = DnsHosts.Count; i < 4; i++)
        {
            DnsHosts.Add(new DnsViewModel(string.Empty, DnsIsEnabled, false, i));
        }
    }
}
