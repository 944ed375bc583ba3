/*
 * Hosts the web and file activity screens as a one-active conductor, passes history, now-scanning
 * and timer requests to the matching child, and switches to the file tab when a display message
 * arrives.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.ActivityList;
using LorbeRel.Core.Messages.ThreatProtection;

namespace LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection
{
    /// <summary>
    ///     Threat Protection History view Model class
    /// </summary>
    public class ThreatProtectionActivityListViewModel : Conductor<Screen>.Collection.OneActive, IHandle<DisplayThreatProtectionSettingsFilesTabMessage>
    {
        private readonly WebActivityViewModel _webActivity;
        private readonly FileActivityViewModel _fileActivity;
        private int _selectedIndex;

        /// <summary>
        /// The index follows the order of Items, so 0 is web activity and 1 is file activity.
        /// </summary>
        public int SelectedIndex
        {
            get => _selectedIndex;
            set => Set(ref _selectedIndex, value);
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ThreatProtectionActivityListViewModel" /> class.
        /// </summary>
        public ThreatProtectionActivityListViewModel(
            WebActivityViewModel webActivity,
            FileActivityViewModel fileActivity)
        {
            _webActivity = webActivity;
            _fileActivity = fileActivity;
            // The order here fixes the tab indexes that HandleAsync relies on.
            Items.AddRange(new Screen[] { _webActivity, _fileActivity });
        }

        public async Task UpdateHistory()
        {
            // Both calls are awaited in turn, so threat categories are refreshed before the
            // history is fetched.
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

        public Task HandleAsync(DisplayThreatProtectionSettingsFilesTabMessage message, CancellationToken token)
        {
            // Index 1 is the file activity screen added second in the constructor; only the bound
            // index changes, and no activation call is made here.
            SelectedIndex = 1;
            return Task.CompletedTask;
        }
    }
}
