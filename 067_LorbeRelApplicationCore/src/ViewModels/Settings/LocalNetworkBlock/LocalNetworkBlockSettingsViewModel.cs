/*
 * Keeps a single local-network block flag in step with the settings manager. Activation reads the
 * stored status into the backing field and refreshes the bound property. ToggleLocalNetworkBlock
 * then sends whatever value the property holds at that moment, so the property must already carry
 * the wanted state. If the settings manager throws LorbeRelCoreException, the field is flipped
 * back so the UI returns to the previous state.
 */
using LocalNetworkBlockSettingsManager = LorbeRel.Application.Services.Settings.LocalNetworkBlockSettingsManager;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.Services.Settings;
using LorbeRel.Core.Errors;

namespace LorbeRel.Application.Core.ViewModels.Settings.LocalNetworkBlock
{
    public class LocalNetworkBlockSettingsViewModel : Screen
    {
        private readonly LocalNetworkBlockSettingsManager _settings;
        private bool _isLocalNetworkBlocked;

        public LocalNetworkBlockSettingsViewModel(LocalNetworkBlockSettingsManager settings)
        {
            _settings = settings;
        }

        public bool IsLocalNetworkBlocked
        {
            get => _isLocalNetworkBlocked;
            set => Set(ref _isLocalNetworkBlocked, value);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);

            // The field is written directly and followed by a single explicit notification, so
            // loading the stored value reaches the view only once.
            _isLocalNetworkBlocked = _settings.GetLocalNetworkBlockStatus();
            NotifyOfPropertyChange(nameof(IsLocalNetworkBlocked));
        }

        public async Task ToggleLocalNetworkBlock()
        {
            try
            {
                // This sends the field's current value, not a negation of it, so the new state
                // must already be in the property before the call.
                await _settings.SetLocalNetworkBlock(_isLocalNetworkBlocked);
            }
            catch (LorbeRelCoreException)
            {
                // Return back
                _isLocalNetworkBlocked = !_isLocalNetworkBlocked;
            }

            // The notification runs on both the success and the failure path, so after a rollback
            // the view re-reads the restored value.
            NotifyOfPropertyChange(nameof(IsLocalNetworkBlocked));
        }
    }
}
