namespace LorbeRel.Application.Core.ViewModels.Settings.Connection
{
    using Caliburn.Micro;
    using LorbeRel.Application.Core.Extensions;
    using LorbeRel.Core.Common;
    using LorbeRel.Core.Interfaces.Settings;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// ViewModel for DNS settings.
    /// </summary>
    public class DnsSettingViewModel : Screen
    {
        /// <summary>
        /// Max number of DNS hosts that are allowed to set.
        /// </summary>
        public const int SupportedDnsHostCount = 4;

        private readonly IDnsSettingsManager _dnsSettings;
        private bool _dnsIsEnabled;

        /// <summary>
        /// Initializes a new instance of the <see cref="DnsSettingViewModel"/> class.
        /// </summary>
        /// <param name="dnsSettings">Manages Private DNS settings.</param>
        public DnsSettingViewModel(IDnsSettingsManager dnsSettings)
        {
            _dnsSettings = dnsSettings;
        }

        /// <summary>
        /// Gets collection of DNS hosts list.
        /// </summary>
        public BindableCollection<DnsViewModel> DnsHosts { get; } = new BindableCollection<DnsViewModel>();

        /// <summary>
        ///  Gets the last collection of valid dns hosts.
        /// </summary>
        public BindableCollection<DnsViewModel> DnsSaveChecker { get; } = new BindableCollection<DnsViewModel>();

        /// <summary>
        /// Gets or sets a value indicating whether private DNS is enabled.
        /// </summary>
        public bool DnsIsEnabled
        {
            // This value is passed to every DnsViewModel when the list is rebuilt, so changing it
            // alone does not update existing rows.
            get => _dnsIsEnabled;
            set => Set(ref _dnsIsEnabled, value);
        }

        /// <inheritdoc />
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            // The status is read before the hosts are loaded because each row takes its enabled
            // flag from DnsIsEnabled at creation.
            DnsIsEnabled = _dnsSettings.GetDnsStatus();
            LoadDnsValuesFromSettings();
        }

        /// <summary>
        /// Triggers status change of Private DNS.
        /// </summary>
        public async void ToggleDnsStatus()
        {
            // The list is reloaded after the toggle so that every row picks up the new enabled
            // state.
            await _dnsSettings.ToggleDnsStatus(DnsIsEnabled);
            LoadDnsValuesFromSettings();
        }

        /// <summary>
        /// Saves changes of DNS, but only if there is any change and all DNS hosts are valid.
        /// </summary>
        public void SaveDnsHosts()
        {
            // Comparison goes through DnsViewModel equality; with no Equals override on that type,
            // this compares references.
            if (!DnsSaveChecker.SequenceEqual(DnsHosts))
            {
                // Invalid or empty rows are dropped, so the saved list holds only the valid hosts,
                // in row order.
                _dnsSettings.SaveDnsHostList(DnsHosts.Where(x => x.IsValid).Select(h => h.Host).ToList());
                LoadDnsValuesFromSettings();
            }
        }

        private void LoadDnsValuesFromSettings()
        {
            // At most SupportedDnsHostCount stored hosts are shown; any extra ones are ignored
            // here.
            var dnsFromSettings = _dnsSettings.GetDnsHostList().Take(SupportedDnsHostCount);

            DnsHosts.Update(dnsFromSettings.Select((h, i) => new DnsViewModel(h, DnsIsEnabled, true)));
            // Separate instances are built for the snapshot so that edits made to DnsHosts rows do
            // not change it.
            DnsSaveChecker.Update(dnsFromSettings.Select((h, i) => new DnsViewModel(h, DnsIsEnabled, true)));

            // Empty unsaved rows pad the list to a fixed four slots; with two stored hosts, two
            // blank rows are added.
            for (var i = DnsHosts.Count; i < SupportedDnsHostCount; i++)
            {
                DnsHosts.Add(new DnsViewModel(string.Empty, DnsIsEnabled, false));
                DnsSaveChecker.Add(new DnsViewModel(string.Empty, DnsIsEnabled, false));
            }
        }
    }
}
