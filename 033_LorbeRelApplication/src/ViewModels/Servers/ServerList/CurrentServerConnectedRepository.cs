/*
 * Keeps the current server connection info as one shared value and raises a property change
 * notification whenever it is replaced.
 */
using Caliburn.Micro;
#nullable enable

namespace LorbeRel.Application.ViewModels.Servers.ServerList
{
    internal sealed class CurrentServerConnectedRepository : PropertyChangedBase, ICurrentServerConnectedRepository
    {
        private CurrentServerConnectionInfo? _currentServer;
        public CurrentServerConnectionInfo? CurrentServer
        {
            get => _currentServer;
            set
            {
                // Values equal under == are ignored, so setting the same info again raises no
                // notification.
                if (value == _currentServer)
                {
                    return;
                }
                _currentServer = value;
                NotifyOfPropertyChange();
            }
        }
    }
}
