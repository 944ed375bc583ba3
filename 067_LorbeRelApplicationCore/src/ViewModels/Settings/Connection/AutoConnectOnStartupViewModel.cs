/*
 * Shows the startup auto-connect settings. QuickConnectEnabled has no backing field and reads and
 * writes the manager directly. ToggleIsEnabled is a cached copy of the manager's
 * AreAllAutoConnectTypesSelected result. The cache is filled on activation and filled again
 * whenever the manager raises AutoConnectSettingsChanged, which the constructor subscribes to for
 * the life of this object.
 */
using Caliburn.Micro;
using LorbeRel.Core.Interfaces.Settings;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.ViewModels.Settings.Connection
{
    public class AutoConnectOnStartupViewModel : Screen
    {
        private readonly IAutoConnectOnStartupManager _autoConnectOnStartupManager;

        public AutoConnectOnStartupViewModel(IAutoConnectOnStartupManager autoConnectOnStartupManager)
        {
            _autoConnectOnStartupManager = autoConnectOnStartupManager;
            // The async lambda runs as a void handler, so raising the event does not wait for the
            // refresh to finish.
            _autoConnectOnStartupManager.AutoConnectSettingsChanged += async (sender, args) => 
            {
                await UpdateToggleIsEnabled();
            };
        }

        protected override async Task OnActivateAsync(System.Threading.CancellationToken cancellationToken)
        {
            UpdateUI();
            await UpdateToggleIsEnabled();
            await base.OnActivateAsync(cancellationToken);
        }

        /// <summary>
        /// Read from the manager on activation and refreshed through the change event.
        /// </summary>
        public bool ToggleIsEnabled { get; private set; }

        private async Task UpdateToggleIsEnabled()
        {
            ToggleIsEnabled = await _autoConnectOnStartupManager.AreAllAutoConnectTypesSelected();
            NotifyOfPropertyChange(nameof(ToggleIsEnabled));
        }

        public bool QuickConnectEnabled
        {
            get => _autoConnectOnStartupManager.QuickConnectEnabledOnStartup();

            set
            {
                _autoConnectOnStartupManager.ToggleQuickConnect(value);
                NotifyOfPropertyChange(nameof(QuickConnectEnabled));
            }
        }

        /// <summary>
        /// Only raises a change notice so the view re-reads QuickConnectEnabled from the manager;
        /// no value is cached here.
        /// </summary>
        private void UpdateUI()
        {
            NotifyOfPropertyChange(nameof(QuickConnectEnabled));
        }
    }
}
