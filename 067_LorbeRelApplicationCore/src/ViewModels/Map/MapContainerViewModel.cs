/*
 * Hosts the map tab of the main screen: it holds the map, the old and new side panels and the
 * status box, and makes itself their conductor so Caliburn.Micro activates and deactivates them
 * along with this screen. It subscribes to the event facade when constructed and swaps its tab
 * icon between the plain and connected world pin as connection-state messages arrive. Activating
 * the tab first publishes a request to show the in-app notifications bell, then runs the base
 * activation. Zoom commands are passed straight to the map.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.ViewModels.Shell;
using LorbeRel.Application.Core.ViewModels.SidePanel;
using LorbeRel.Application.Core.ViewModels.Status;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.Header;
using LorbeRel.Core.Messages.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Map
{
    public class MapContainerViewModel : Screen, IMainScreenTab, IHandle<UiConnectionStateChanged>
    {
        private readonly IEventFacade _eventFacade;
        private bool _available;
        private string _automationId;
        /// <summary>
        /// The tab starts with the plain pin and keeps it until a connection-state message reports
        /// a connected state.
        /// </summary>
        private IconTypes _iconType = IconTypes.WorldPin;
        private State _state = State.Normal;

        public MapContainerViewModel(
            MapViewModel mapViewModel,
            SidePanelViewModel oldSidePanelViewModel,
            PanelViewModel sidePanelViewModel,
            StatusBoxContainerViewModel statusBoxContainerViewModel,
            IEventFacade eventFacade)
        {
            Map = mapViewModel;
            OldSidePanel = oldSidePanelViewModel;
            SidePanel = sidePanelViewModel;
            // ConductWith ties each child's activation and deactivation to this screen, so
            // children need no separate activation calls.
            SidePanel.ConductWith(this);
            StatusBox = statusBoxContainerViewModel;
            _eventFacade = eventFacade;
            // Subscribing here rather than on activation lets connection-state messages update the
            // icon even before the tab is first shown.
            _eventFacade.Subscribe(this);

            Map.ConductWith(this);
            OldSidePanel.ConductWith(this);
            StatusBox.ConductWith(this);

            AutomationId = "MapMenuItem";
            Weight = 0;
            Available = true;
        }
        
        public MapViewModel Map { get; }
        
        public SidePanelViewModel OldSidePanel { get; }
        
        public PanelViewModel SidePanel { get; }
        
        public StatusBoxContainerViewModel StatusBox { get; }
        
        public int Weight { get; set; }
        
        public bool IsButton => false;
        
        public bool Available
        {
            get => _available;
            set => Set(ref _available, value);
        }

        public string AutomationId
        {
            get => _automationId;
            set => Set(ref _automationId, value);
        }

        public IconTypes IconType
        {
            get => _iconType;
            set => Set(ref _iconType, value);
        }

        public State State
        {
            get => _state;
            set => Set(ref _state, value);
        }

        public string ToolTipText => TranslationKeys.MapMenuTooltipText.GetValue();

        /// <summary>
        /// Navigating to this tab needs no extra work, so an already finished task is returned.
        /// </summary>
        public Task OnNavigationRequested() => Task.CompletedTask;

        public Dock Docking => Dock.Top;

        public async Task OnTabInitializingAsync()
        {
        }

        /// <summary>
        /// The bell message goes out before base activation, which also activates the conducted
        /// children.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await _eventFacade.PublishOnUIThreadAsync(new ShowInAppNotificationsBell(true), id: 98);
            await base.OnActivateAsync(cancellationToken);
        }

        public Screen Instance() => this;

        public void MapZoomIn()
        {
            Map.ZoomIn();
        }

        public void MapZoomOut()
        {
            Map.ZoomOut();
        }

        /// <summary>
        /// For example, a connected state gives WorldPinConnected, while any other VPN state gives
        /// WorldPin.
        /// </summary>
        public async Task HandleAsync(UiConnectionStateChanged notification, CancellationToken cancellationToken)
        {
            IconType = notification.State.State == VpnState.Connected ? IconTypes.WorldPinConnected : IconTypes.WorldPin;
            // Awaiting a completed task only satisfies the async signature; the handler has no
            // real asynchronous work.
            await Task.CompletedTask;
        }
    }
}
