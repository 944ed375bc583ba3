/*
 * Exposes whether split tunneling is on for a settings entry. Each activation reads the flag from
 * the split tunneling manager before the base activation runs, and the private setter notifies
 * only when the value changes.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces.SplitTunneling;

namespace LorbeRel.Application.ViewModels.Settings.VpnConnection;

public class SplitTunnelingEntryViewModel : Screen
{
    private readonly ISplitTunnelingManager _splitTunnelingManager;
    private bool _isSplitTunnelingEnabled;

    public bool IsSplitTunnelingEnabled
    {
        get => _isSplitTunnelingEnabled;
        private set
        {
            if (_isSplitTunnelingEnabled == value)
            {
                return;
            }

            _isSplitTunnelingEnabled = value;
            NotifyOfPropertyChange(nameof(IsSplitTunnelingEnabled));
        }
    }

    public SplitTunnelingEntryViewModel(ISplitTunnelingManager splitTunnelingManager)
    {
        _splitTunnelingManager = splitTunnelingManager;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The flag is read again on every activation, so changes made through the manager
        // elsewhere show when this entry is activated again.
        IsSplitTunnelingEnabled = await _splitTunnelingManager.IsSplitTunnelingEnabled();

        await base.OnActivateAsync(cancellationToken);
    }
}
