/*
 * A Caliburn.Micro screen that holds an auto-connect flag, which raises a change notification only
 * when the value actually changes and can be set only from inside the class.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.Settings.VpnConnection;

public sealed class AutoConnectEntryViewModel : Screen
{
    private bool _isAutoConnectEnabled;
    public bool IsAutoConnectEnabled
    {
        get => _isAutoConnectEnabled;
        private set
        {
            if (_isAutoConnectEnabled == value)
            {
                return;
            }

            _isAutoConnectEnabled = value;
            NotifyOfPropertyChange(nameof(IsAutoConnectEnabled));
        }
    }

    /// <summary>
    /// Activation adds nothing beyond the base Screen behaviour.
    /// </summary>
    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        return base.OnActivateAsync(cancellationToken);
    }
}
