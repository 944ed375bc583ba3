/*
 * Shows the shared connection-state container in the title bar only while this screen is active.
 * On activation it exposes the injected container through a property that raises change
 * notification and then activates it. On deactivation it deactivates the container (passing along
 * the close flag) and clears the property to null, so any binding to it drops the content.
 */
using Caliburn.Micro;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Application.ViewModels.Shell;

namespace LorbeRel.Application.ViewModels.Connection.TitleBar;

public class TitleBarConnectionStateViewModel : Screen, ITitleBarContentProvider
{
    private readonly ConnectionStateContainerViewModel _connectionStateContainerViewModel;
    private ConnectionStateContainerViewModel? _activeConnectionStateContainerViewModel;

    public TitleBarConnectionStateViewModel(ConnectionStateContainerViewModel connectionStateContainerViewModel)
    {
        _connectionStateContainerViewModel = connectionStateContainerViewModel;
    }

    public ConnectionStateContainerViewModel? ConnectionStateContainerViewModel
    {
        get => _activeConnectionStateContainerViewModel;
        private set
        {
            // Returns early when the value is unchanged, so PropertyChanged is raised only on real
            // changes.
            if (Equals(_activeConnectionStateContainerViewModel, value))
            {
                return;
            }

            _activeConnectionStateContainerViewModel = value;
            NotifyOfPropertyChange(nameof(ConnectionStateContainerViewModel));
        }
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        ConnectionStateContainerViewModel = _connectionStateContainerViewModel;

        return ConnectionStateContainerViewModel.ActivateAsync();
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        await ConnectionStateContainerViewModel.DeactivateAsync(close);

        ConnectionStateContainerViewModel = null;
    }
}
