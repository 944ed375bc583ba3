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
            // The handler is never unsubscribed, so the manager keeps this view model alive.
            _autoConnectOnStartupManager.AutoConnectSettingsChanged += (sender, args) => 
            {
                NotifyOfPropertyChange(nameof(ToggleIsEnabled));
            };
        }

        protected override Task OnActivateAsync(System.Threading.CancellationToken cancellationToken)
        {
            UpdateUI();
            return base.OnActivateAsync(cancellationToken);
        }

        /// <summary>
        /// Reads the manager on every access and is refreshed through the change event.
        /// </summary>
        public bool ToggleIsEnabled => _autoConnectOnStartupManager.AreAllAutoConnectTypesSelected();

        public bool QuickConnectEnabled
        {
            get => _autoConnectOnStartupManager.QuickConnectEnabledOnStartup();

            set
            {
                // The setter writes straight to the manager; the getter re-reads it, so the UI
                // shows the stored value.
                _autoConnectOnStartupManager.ToggleQuickConnect(value);
                NotifyOfPropertyChange(nameof(QuickConnectEnabled));
            }
        }

        private void UpdateUI()
        {
            NotifyOfPropertyChange(nameof(QuickConnectEnabled));
        }
    }
}
