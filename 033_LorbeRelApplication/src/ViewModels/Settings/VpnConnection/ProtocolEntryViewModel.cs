/*
 * Shows the saved connection protocol as a translation key: each activation reads the protocol
 * from the auto-connect settings manager, converts it with GetTranslationKey and publishes the key
 * before the base activation runs.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Extensions;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Settings.VpnConnection;

public sealed class ProtocolEntryViewModel : Screen
{
    private readonly IAutoConnectSettingManager _settingsManager;
    private TranslationKeys _selectedProtocolKey;

    public TranslationKeys SelectedProtocolKey
    {
        get => _selectedProtocolKey;
        // Set only during activation; an unchanged key raises no property-change notification.
        private set
        {
            if (_selectedProtocolKey == value)
            {
                return;
            }

            _selectedProtocolKey = value;
            NotifyOfPropertyChange(nameof(SelectedProtocolKey));
        }
    }

    public ProtocolEntryViewModel(IAutoConnectSettingManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The protocol is read again on every activation, so the key follows changes made through
        // the settings manager between visits.
        var settingsProtocol = await _settingsManager.GetSettingsConnectionProtocol();
        SelectedProtocolKey = settingsProtocol.GetTranslationKey();

        await base.OnActivateAsync(cancellationToken);
    }
}
