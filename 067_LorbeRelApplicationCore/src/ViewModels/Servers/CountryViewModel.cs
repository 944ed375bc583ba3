/*
 * Side-panel entry for a country. The constructor sets the left icon from the country name and
 * starts building the open-popup button on the dispatcher without waiting for it. Connect is
 * debounced with a 500 ms delayed task. The delayed connect is skipped while the base State
 * reports a connection in progress; otherwise it connects to the country's current query as a new
 * server, tagged as a country click. More opens the servers popup, and OnServerGroupChanged swaps
 * in a new non-null country group.
 */
using Melranex.UI.Controls.Controls.Buttons;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Application.Core.ViewModels.SidePanel;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Messages.Servers;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.DelayedTasks;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Logging;
using LorbeRel.Shared;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Servers
{
    public sealed class CountryViewModel : SidePanelItemViewModel, IListenServerGroupChanged<ICountryServerGroup>
    {
        private ICountryServerGroup _country;
        private readonly IEventFacade _eventFacade;
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly IDelayedTask _connectWaitTimer;
        private readonly IDispatcher _dispatcher;

        public CountryViewModel(ICountryServerGroup country, IEventFacade eventFacade,
            IUiVpnConnection uiVpnConnection, SidePanelGroupDescriptor groupId,
            IDispatcher dispatcher,
            IDelayedTask connectWaitTimer)
            : base(groupId, country.Name)
        {
            _country = country;
            _eventFacade = eventFacade;
            _uiVpnConnection = uiVpnConnection;
            _dispatcher = dispatcher;
            _connectWaitTimer = connectWaitTimer;
            _connectWaitTimer.SetInterval(TimeSpan.FromMilliseconds(500));

            ParseLeftIcon(_country.Name);

            // SafeDiscard lets the constructor return without awaiting the button setup, so Button
            // may be set only later.
            SetUpButton().SafeDiscard();
        }

        private async Task SetUpButton()
        {
            // The button is built inside a dispatcher call at Normal priority, because WPF
            // controls are bound to the thread that creates them.
            await _dispatcher.InvokeAsync(async () =>
            {
                var groups = await _country.Groups();
                // A button is created only when the country has more than one group: zero or one
                // group gives no button, while three groups give one.
                Button = groups.Length <= 1
                    ? null
                    :
                    new IconButton
                    {
                        IconType = IconTypes.Arrows_Breadcrumb_Open,
                        Cursor = Cursors.Hand,
                    };
                if (Button != null)
                {
                    Button.PreviewMouseLeftButtonUp += ButtonPreviewMouseLeftButtonUp;
                }

            }, (int)DispatcherPriority.Normal);
        }

        private void ButtonPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            More(sender);
        }

        /// <summary>
        /// Name and Id read the current country each time, so they follow a group swapped in by
        /// OnServerGroupChanged.
        /// </summary>
        public string Name => _country.Name;

        public string Id => _country.CountryCode;

        public override async Task Connect()
        {
            if (_connectWaitTimer.Running())
            {
                await Task.CompletedTask;
                return;
            }
            _connectWaitTimer.Delay(ConnectAfterDelay);
            await Task.CompletedTask;
        }

        private async Task ConnectAfterDelay()
        {
            // A delayed click that lands while a connection is already being made is dropped here.
            if (State.VpnStateInProgressOfConnecting())
            {
                return;
            }
            
            await _uiVpnConnection.Connect(new UiConnectParameters
            {
                Query = _country.Query(),
                ConnectionType = ConnectionType.NewServer,
                AnalyticsData = new AnalyticsData
                {
                    ConnectionAnalyticType = ConnectionAnalyticType.CountryClick
                }
            });
        }

        public override void More(object target)
        {
            _eventFacade.PublishOnUIThreadAsync(new ShowServersPopupMessage(_country, target));
            Activate();
        }

        public async Task OnServerGroupChanged(ICountryServerGroup newGroup)
        {
            if (newGroup != null)
            {
                _country = newGroup;
            }
            await Task.CompletedTask;
        }
    }
}
