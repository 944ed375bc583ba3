/*
 * Row view model for one recent connection that reconnects with the stored connection parameters
 * after a short delay. Connect goes through the delayed task, so clicks while the task is running
 * are dropped. On construction the row asynchronously reads the current connection state and marks
 * itself when it is the active recent.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Models.RecentsServers;
using LorbeRel.Core.DelayedTasks;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Application.Core.ViewModels.SidePanel
{
    public class SidePanelRecentViewModel : SidePanelItemViewModel
    {
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly IAppSettingsManager _settings;
        private readonly IDelayedTask _connectWaitTimer;
        private readonly Recent _recent;

        public SidePanelRecentViewModel(
            Recent recent,
            IUiVpnConnection uiVpnConnection,
            IAppSettingsManager settings,
            SidePanelGroupDescriptor group, 
            IDelayedTask connectWaitTimer) : base(group, recent.Name)
        {
            _recent = recent;
            _uiVpnConnection = uiVpnConnection;
            _settings = settings;
            _connectWaitTimer = connectWaitTimer;
            // The interval is 500 milliseconds. The timer can be shared among rows, so each new
            // row sets it again to the same value.
            _connectWaitTimer.SetInterval(new System.TimeSpan(0, 0, 0, 0, 500));
            // Not awaited: the row is usable at once, and State is filled in when the query
            // completes.
            UpdateState(recent.Name);
        }

        public RecentType RecentType => _recent.Type;
        public MeshnetOsType? MeshnetOsType => _recent.UiConnectParameters?.DirectServerToConnect?.ServerConnectRelatedInfo.MeshnetOsType;

        public string Name => _recent.Name;

        public string CountryCode => _recent.CountryCode;

        public ServerGroup? Category => _recent.UiConnectParameters?.Query.ServerGroup;

        public override async Task Connect()
        {
            // A click while the timer is running returns without scheduling anything, so a burst
            // of clicks within the interval leads to a single connection.
            if(_connectWaitTimer.Running())
            {
                await Task.CompletedTask;
                return;
            }

            _connectWaitTimer.Delay(ConnectAfterDelay);

            await Task.CompletedTask;
        }

        private async Task ConnectAfterDelay()
        {
            // Overwrites the analytics data on the stored parameters object itself, so the recent
            // entry keeps the recent-connect type after this call.
            _recent.UiConnectParameters.AnalyticsData = new AnalyticsData
            {
                ConnectionAnalyticType = ConnectionAnalyticType.RecentConnect
            };

            await _uiVpnConnection.Connect(_recent.UiConnectParameters);
        }

        private async Task UpdateState(string recentName)
        {
            try
            {
                UiConnectionState state = await _uiVpnConnection.State();
                // State is copied only when the active connection was started from a recent with
                // the same name. Any failure of the query is swallowed, and State keeps its
                // previous value.
                if(recentName == state.ConnectionParameters?.RecentName)
                {
                    State = state.State;
                }
            }
            catch (System.Exception)
            {
            }
        }

        public override void More(object selected)
        {
        }
    }
}
