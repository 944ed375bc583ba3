/*
 * Hosts the web and file activity tabs as a one-active conductor and exposes SelectedIndex for the
 * view to bind the tab selection to. Refresh requests from outside are forwarded to the file or
 * web child. A message asking for the files tab switches the selection to that tab.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.ViewModels.ThreatProtection.ActivityList;
using LorbeRel.Core.Messages.ThreatProtection;

namespace LorbeRel.Application.Core.ViewModels.ThreatProtection
{
    public class ThreatProtectionActivityListViewModel : Conductor<Screen>.Collection.OneActive,
        IHandle<DisplayThreatProtectionSettingsFilesTabMessage>
    {
        private readonly WebActivityViewModel _webActivity;
        private readonly FileActivityViewModel _fileActivity;

        private int _selectedIndex;

        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                Set(ref _selectedIndex, value);
            }
        }

        public ThreatProtectionActivityListViewModel(WebActivityViewModel webActivity,
            FileActivityViewModel fileActivity)
        {
            _webActivity = webActivity;
            _fileActivity = fileActivity;
            // Insertion order fixes the indexes: web activity is 0 and file activity is 1, which
            // the IndexOf lookups below resolve to.
            Items.AddRange(new Screen[] {_webActivity, _fileActivity});
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Reset before base activation so each activation opens on the web tab, even after the
            // files message had selected the other one.
            SetDefaultTabSelectedIndex();
            await base.OnActivateAsync(cancellationToken);
        }

        public async Task UpdateHistory()
        {
            // Awaited in sequence, so history is fetched only after the threat categories finish
            // updating.
            await _fileActivity.UpdateThreatCategories();
            await _fileActivity.GetHistory();
        }

        public async Task UpdateNowScanning()
        {
            await _fileActivity.GetNowScanning();
        }

        public async Task SetWebActivityUpdateTimer(bool enabled)
        {
            await _webActivity.SetUpdateTimer(enabled);
        }

        public async Task HandleAsync(DisplayThreatProtectionSettingsFilesTabMessage message,
            CancellationToken token)
        {
            SelectedIndex = Items.IndexOf(_fileActivity);
            await Task.CompletedTask;
        }
        
        public void SetDefaultTabSelectedIndex()
        {
            SelectedIndex = Items.IndexOf(_webActivity);
        }
    }
}
