/*
 * Manages the custom DNS switch and a list of at most four custom DNS entries. The entries are
 * reloaded from saved settings each time the screen activates and edited as CustomDnsViewModel
 * items. SaveDnsHosts writes them back, keeping only entries that pass validation. Adding or
 * removing an entry raises a bus notification and refreshes AddDnsHostVisible.
 */
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Notifications.Settings;
using LorbeRel.Core.Models.Settings;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Bus;

namespace LorbeRel.Application.Core.ViewModels.Settings.AdvancedSettings
{
    public class CustomDnsSettingViewModel : Screen
    {
        private readonly IAppSettingsManager _settings;
        private readonly IMessagingBus _messagingBus;

        public BindableCollection<CustomDnsViewModel> DnsHosts { get; } = new BindableCollection<CustomDnsViewModel>();

        public CustomDnsSettingViewModel(IAppSettingsManager settings, IMessagingBus messagingBus)
        {
            _settings = settings;
            _messagingBus = messagingBus;
        }

        public bool CustomDnsStatus
        {
            get => _settings.Get().CustomDnsServersEnabled;
            set
            {
                _settings.Save(s => s.CustomDnsServersEnabled = value);
                _messagingBus.RaiseEvent(new AdvancedBaseSettingsChangedNotification("125ycyk726", value));
                NotifyOfPropertyChange(nameof(CustomDnsStatus));
            }
        }

        /// <summary>
        /// The add button hides once four entries exist, the same limit applied when loading.
        /// </summary>
        public bool AddDnsHostVisible => DnsHosts.Count < 4;

        public void SaveDnsHosts()
        {
            // Invalid entries are left out of storage but stay in DnsHosts until the next
            // activation reloads it.
            _settings.Save(s => s.CustomDnsHosts =
                DnsHosts
                    .Where(x => x.IsValid)
                    .Select(h => h.Host)
                    .ToList());
        }

        public void AddDnsHost()
        {
            _messagingBus.RaiseEvent(new AdvancedBaseSettingsChangedNotification("734zvrx712", string.Empty));
            // The new key follows the last one, for example 3 when two hosts exist. The
            // placeholder entry is not saved here.
            DnsHosts.Add(new CustomDnsViewModel(DnsHosts.Count + 1));
            NotifyOfPropertyChange(() => AddDnsHostVisible);
        }

        public void RemoveDnsHost(CustomDnsViewModel dnsHostItem)
        {
            _messagingBus.RaiseEvent(new AdvancedBaseSettingsChangedNotification("438jkgv977", string.Empty));
            CustomDnsViewModel.RemoveDnsHostViewModel(DnsHosts, dnsHostItem);
            NotifyOfPropertyChange(() => AddDnsHostVisible);
            // Removal is persisted at once, unlike adding.
            SaveDnsHosts();
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            // Keys are 1-based positions. Stored hosts beyond the fourth are not shown.
            DnsHosts.Update(_settings.Get().CustomDnsHosts.Take(4).Select((h, i) => new CustomDnsViewModel(i + 1, h)));
            NotifyOfPropertyChange(() => AddDnsHostVisible);
        }
    }
}
